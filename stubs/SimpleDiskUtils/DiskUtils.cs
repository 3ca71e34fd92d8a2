// Stand-in for the Simple Disk Utils plugin (SimpleDiskUtils.DiskUtils): the real free space, in MB, of
// the drive that holds Application.persistentDataPath (internal and external storage are the same here),
// or the figure that the setting GAME_FREE_DISK_MB gives (a full disk can be played that way).
using System;
using System.IO;
using UnityEngine;

namespace SimpleDiskUtils
{
	public class DiskUtils
	{
		public static int CheckFreeSpace(bool isExternalStorage)
		{
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_FREE_DISK_MB"), out int setting))
				return setting;
			string path = Path.GetFullPath(Application.persistentDataPath) + Path.DirectorySeparatorChar;
			DriveInfo drive = null;
			int rootLength = 0;
			// The drive is the mounted one with the longest root that contains the path.
			foreach (DriveInfo candidate in DriveInfo.GetDrives())
			{
				string root = candidate.RootDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
				if (root.Length > rootLength && path.StartsWith(root, StringComparison.Ordinal))
				{
					drive = candidate;
					rootLength = root.Length;
				}
			}
			return drive == null ? 0 : (int)(drive.AvailableFreeSpace / (1024 * 1024));
		}
	}
}

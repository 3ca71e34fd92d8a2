// Stand-in for UnityEngine.AssetBundle and AssetBundleRequest (Unity engine): a downloaded bundle
// (see WWW.assetBundle) whose assets are served from Resources/AssetBundles/<bundle name>/, loaded
// with Resources.Load (null when the bundle has no such asset). An asset is loaded at once; its request
// reports done on the next frame.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		internal AssetBundle(string bundleName)
		{
			name = bundleName;
		}

		string Folder => "AssetBundles/" + name + "/";

		public T LoadAsset<T>(string name) where T : Object =>
			File.Exists(Path.Combine(EngineHost.ResourcesPath, Folder + name + ".json")) ? Resources.Load<T>(Folder + name) : null;

		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(LoadAsset<T>(name));

		/// <summary>The bundle's assets: paths of the files under its folder, without the ".json" extension.</summary>
		public string[] GetAllAssetNames()
		{
			string dir = Path.Combine(EngineHost.ResourcesPath, "AssetBundles", name);
			if (!Directory.Exists(dir))
				return new string[0];
			return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories)
				.Select(f => Path.ChangeExtension(Path.GetRelativePath(dir, f), null).Replace('\\', '/'))
				.OrderBy(n => n, StringComparer.Ordinal).ToArray();
		}

		public void Unload(bool unloadAllLoadedObjects) => DestroyImmediate(this);
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			CompleteNextFrame();
		}

		public Object asset { get; }
	}
}

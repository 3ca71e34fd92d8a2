/// <summary>
/// Describes a sound by id, default volume and a settable Count that starts at zero. It holds
/// either one path or a set of paths; with a non-empty set, each read of Path returns a random
/// member.
/// </summary>
public class SoundClip
{
	string[] _paths;
	string _path;

	public SoundClip(int id, string path, float volume)
	{
		ID = id;
		DefaultVolume = volume;
		Count = 0;
		_path = path;
	}

	public SoundClip(int id, string[] paths, float volume)
	{
		ID = id;
		DefaultVolume = volume;
		Count = 0;
		_paths = paths;
	}

	public int ID { get; private set; }
	public string Path { get { if (_paths != null && _paths.Length > 0) return _paths[UnityEngine.Random.Range(0, _paths.Length)]; else return _path; } private set { _path = Path; } }
	public float DefaultVolume { get; private set; }
	public int Count { get; set; }
}

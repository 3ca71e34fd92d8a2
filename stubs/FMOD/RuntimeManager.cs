// Stand-in for the FMOD Studio Unity integration (FMODUnity.RuntimeManager, StudioListener): the
// manager owns the one Studio system (see FMOD.Studio in Studio.cs) and hands out event descriptions and
// new instances by path. The listener component marks where sound would be heard and does nothing
// else. EngineHost.Reset() starts a fresh Studio system.
using UnityEngine;

namespace FMODUnity
{
	public class RuntimeManager : MonoBehaviour
	{
		static FMOD.Studio.System _studioSystem;

		static RuntimeManager()
		{
			EngineHost.ResetHooks.Add(() => _studioSystem = null);
		}

		public static FMOD.Studio.System StudioSystem
		{
			get { return _studioSystem ?? (_studioSystem = new FMOD.Studio.System()); }
		}

		public static FMOD.Studio.EventDescription GetEventDescription(string path)
		{
			return StudioSystem.GetEvent(path);
		}

		public static FMOD.Studio.EventInstance CreateInstance(string path)
		{
			return new FMOD.Studio.EventInstance(StudioSystem.GetEvent(path));
		}
	}

	public class StudioListener : MonoBehaviour
	{
	}
}

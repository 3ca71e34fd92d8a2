// Stand-in for the FMOD Studio C# API (FMOD, FMOD.Studio): no sound is made. Event descriptions (by
// path), their instances (started, paused, stopped, volume, parameters), buses (mute) keep their state
// and every call answers RESULT.OK. Any "event:/" or "bus:/" path is known: there are no banks to check
// against. A released instance is gone from its description's instance list at once (nothing is left
// playing to wait for).
using System.Collections.Generic;

namespace FMOD
{
	public enum RESULT
	{
		OK
	}
}

namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT
	}

	public class System
	{
		readonly Dictionary<string, Bus> _buses = new Dictionary<string, Bus>();
		internal readonly Dictionary<string, EventDescription> Events = new Dictionary<string, EventDescription>();

		public RESULT getBus(string path, out Bus bus)
		{
			if (!_buses.TryGetValue(path, out bus))
				_buses[path] = bus = new Bus();
			return RESULT.OK;
		}

		internal EventDescription GetEvent(string path)
		{
			EventDescription description;
			if (!Events.TryGetValue(path, out description))
				Events[path] = description = new EventDescription(path);
			return description;
		}
	}

	public class Bus
	{
		internal bool Muted { get; private set; }

		public RESULT setMute(bool mute)
		{
			Muted = mute;
			return RESULT.OK;
		}
	}

	public class EventDescription
	{
		internal readonly string Path;
		internal readonly List<EventInstance> Instances = new List<EventInstance>();

		internal EventDescription(string path)
		{
			Path = path;
		}

		public RESULT getInstanceList(out EventInstance[] array)
		{
			array = Instances.ToArray();
			return RESULT.OK;
		}
	}

	public class EventInstance
	{
		readonly EventDescription _description;
		internal readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();

		internal EventInstance(EventDescription description)
		{
			_description = description;
			_description.Instances.Add(this);
			Volume = 1f;
		}

		internal bool Playing { get; private set; }
		internal bool Paused { get; private set; }
		internal float Volume { get; private set; }

		public RESULT start()
		{
			Playing = true;
			return RESULT.OK;
		}

		public RESULT stop(STOP_MODE mode)
		{
			Playing = false;
			return RESULT.OK;
		}

		public RESULT release()
		{
			_description.Instances.Remove(this);
			return RESULT.OK;
		}

		public RESULT setPaused(bool paused)
		{
			Paused = paused;
			return RESULT.OK;
		}

		public RESULT setVolume(float volume)
		{
			Volume = volume;
			return RESULT.OK;
		}

		public RESULT getVolume(out float volume)
		{
			volume = Volume;
			return RESULT.OK;
		}

		public RESULT setParameterValue(string name, float value)
		{
			Parameters[name] = value;
			return RESULT.OK;
		}
	}
}

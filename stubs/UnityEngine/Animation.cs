// Stand-in for UnityEngine.Animation, AnimationState, AnimationClip and WrapMode (Unity engine, legacy
// animation). No curves are sampled (art is missing); states keep time and play over simulated time:
// a playing state advances by Time.deltaTime in Update and stops at the end of its clip unless
// the clip loops. A clip name that the component does not know is missing art: it gets a blank clip
// of length 0, so code that plays it runs on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public class AnimationClip : Object
	{
		[SerializeField] private float _length;
		[SerializeField] private WrapMode _wrapMode;

		public float length => _length;

		public WrapMode wrapMode
		{
			get => _wrapMode;
			set => _wrapMode = value;
		}

		// Poses the object at the given time of the clip: a blank clip has no curves to apply.
		public void SampleAnimation(GameObject go, float time) { }

		internal static AnimationClip Blank(string clipName) => new AnimationClip { name = clipName };
	}

	public class AnimationState
	{
		internal AnimationState(AnimationClip clip) { this.clip = clip; }

		public AnimationClip clip { get; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float length => clip.length;
		internal string name => clip.name;
	}

	public class Animation : Behaviour, IEnumerable
	{
		// Serialized data (prefab/scene): the default clip, the clip list, whether the default clip
		// plays when the component is enabled.
		[SerializeField] private AnimationClip _clip;
		[SerializeField] private AnimationClip[] _animations;
		[SerializeField] private bool _playAutomatically = true;

		[System.NonSerialized] private List<AnimationState> _states;

		private List<AnimationState> States
		{
			get
			{
				if (_states == null)
				{
					_states = new List<AnimationState>();
					if (_animations != null)
						foreach (AnimationClip c in _animations)
							if (c != null) AddState(c);
					if (_clip != null && Find(_clip.name) == null) AddState(_clip);
				}
				return _states;
			}
		}

		public AnimationClip clip
		{
			get
			{
				if (_clip == null)
					_clip = States.Count > 0 ? States[0].clip : GetState("Default").clip;
				return _clip;
			}
			set => _clip = value;
		}

		public AnimationState this[string name] => GetState(name);

		public bool isPlaying => States.Exists(s => s.enabled);

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.enabled;
		}

		public AnimationClip GetClip(string name) => GetState(name).clip;

		public bool Play() => Play(clip.name);

		// Plays the named clip from its start and stops the others; a clip already playing goes on.
		public bool Play(string animation)
		{
			AnimationState state = GetState(animation);
			foreach (AnimationState s in States)
				if (s != state)
				{
					s.enabled = false;
					s.time = 0f;
				}
			if (!state.enabled)
			{
				state.time = 0f;
				state.enabled = true;
			}
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Rewind()
		{
			foreach (AnimationState s in States)
				s.time = 0f;
		}

		// Applies the current pose: blank clips have no curves.
		public void Sample() { }

		public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

		private void OnEnable()
		{
			if (_playAutomatically && _clip != null && !isPlaying)
				Play(_clip.name);
		}

		private void Update()
		{
			if (!enabled) return;
			float dt = Time.deltaTime;
			foreach (AnimationState s in States)
			{
				if (!s.enabled) continue;
				s.time += dt;
				WrapMode mode = s.clip.wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong) continue;
				if (s.time < s.length) continue;
				if (mode == WrapMode.ClampForever)
					s.time = s.length;
				else
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
		}

		private AnimationState Find(string name) => States.Find(s => s.name == name);

		private AnimationState GetState(string name) => Find(name) ?? AddState(AnimationClip.Blank(name));

		private AnimationState AddState(AnimationClip c)
		{
			var state = new AnimationState(c);
			_states.Add(state);
			return state;
		}
	}
}

// Stand-in for UnityEngine.Animator and UnityEngine.RuntimeAnimatorController (Unity engine, Mecanim).
// No state machine runs (art is missing): the animator keeps the state it was told to play, its
// normalized time and the triggers set; its states are the clips of its controller. An animator
// without a controller gets a blank one holding one blank clip.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		[SerializeField] private AnimationClip[] _animationClips;

		public AnimationClip[] animationClips => _animationClips ?? (_animationClips = new AnimationClip[0]);

		internal static RuntimeAnimatorController Blank() =>
			new RuntimeAnimatorController { name = "Blank", _animationClips = new[] { AnimationClip.Blank("Blank") } };
	}

	public class Animator : Behaviour
	{
		[SerializeField] private RuntimeAnimatorController _controller;

		[System.NonSerialized] private HashSet<int> _triggers;
		[System.NonSerialized] private int _stateHash;
		[System.NonSerialized] private float _normalizedTime;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => _controller ?? (_controller = RuntimeAnimatorController.Blank());
			set => _controller = value;
		}

		// Unity hashes names with CRC-32 of their UTF-8 bytes.
		public static int StringToHash(string name)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(name ?? string.Empty);
			return (int)Crc32.Compute(bytes, 0, bytes.Length);
		}

		public bool HasState(int layer, int stateID)
		{
			if (layer != 0) return false;
			foreach (AnimationClip c in runtimeAnimatorController.animationClips)
				if (c != null && StringToHash(c.name) == stateID) return true;
			return false;
		}

		public void Play(string stateName) => Play(stateName, 0, 0f);

		public void Play(string stateName, int layer, float normalizedTime)
		{
			_stateHash = StringToHash(stateName);
			_normalizedTime = normalizedTime;
		}

		public void SetTrigger(string name) => SetTrigger(StringToHash(name));

		public void SetTrigger(int id) => (_triggers ??= new HashSet<int>()).Add(id);

		// Back to the default pose and state: the played state and the triggers are cleared.
		public void Rebind()
		{
			_triggers?.Clear();
			_stateHash = 0;
			_normalizedTime = 0f;
		}
	}
}

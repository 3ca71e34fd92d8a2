// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode (Unity engine): the device's touch
// screen and keys. Nothing is pressed unless the host simulates it (EngineHost.SimulateTouch/
// SimulateSwipe/SimulateKey); each simulated state belongs to one frame (by Time.frameCount). The
// mouse (button 0) follows the touch, as Unity's mouse emulation does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public enum KeyCode { Escape, UpArrow, DownArrow, RightArrow, LeftArrow }

	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	public class Input
	{
		// Touch states of the coming frames: _touches[i] belongs to frame _firstFrame + i.
		static readonly List<Touch?> _touches = new List<Touch?>();
		static int _firstFrame;
		static readonly List<(int frame, KeyCode key)> _keys = new List<(int, KeyCode)>();
		static Vector2 _mouse;

		static Input()
		{
			EngineHost.ResetHooks.Add(() => { _touches.Clear(); _keys.Clear(); _mouse = Vector2.zero; });
		}

		// The frame number that the next EngineHost.Frame() runs with.
		static int NextFrame => Time.frameCount + 1;

		internal static Touch? MakeTouch(TouchPhase phase, Vector2 pos) => new Touch { fingerId = 0, phase = phase, position = pos };

		// Drops the states of frames already run, then appends the new ones after those still queued.
		internal static void Enqueue(IEnumerable<Touch?> states)
		{
			while (_touches.Count > 0 && _firstFrame < NextFrame)
			{
				if (_touches[0].HasValue)
					_mouse = _touches[0].Value.position;
				_touches.RemoveAt(0);
				_firstFrame++;
			}
			if (_touches.Count == 0)
				_firstFrame = NextFrame;
			_touches.AddRange(states);
		}

		internal static void EnqueueKey(KeyCode key)
		{
			_keys.RemoveAll(k => k.frame < Time.frameCount);
			_keys.Add((NextFrame, key));
		}

		static Touch? Current
		{
			get
			{
				int i = Time.frameCount - _firstFrame;
				Touch? t = i >= 0 && i < _touches.Count ? _touches[i] : null;
				if (t.HasValue)
					_mouse = t.Value.position;
				return t;
			}
		}

		public static int touchCount => Current.HasValue ? 1 : 0;

		public static Touch[] touches => Current.HasValue ? new[] { Current.Value } : new Touch[0];

		public static Vector3 mousePosition
		{
			get
			{
				_ = Current;
				return new Vector3(_mouse.x, _mouse.y, 0f);
			}
		}

		public static bool GetMouseButtonDown(int button) => button == 0 && Current?.phase == TouchPhase.Began;

		public static bool GetMouseButtonUp(int button) => button == 0 && (Current?.phase == TouchPhase.Ended || Current?.phase == TouchPhase.Canceled);

		public static bool GetMouseButton(int button) => button == 0 && (Current?.phase == TouchPhase.Began || Current?.phase == TouchPhase.Moved);

		public static bool GetKeyDown(KeyCode key) => _keys.Contains((Time.frameCount, key));

		// The device lies flat, face up.
		public static Vector3 acceleration => new Vector3(0f, 0f, -1f);
	}
}

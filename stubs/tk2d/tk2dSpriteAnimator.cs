// Stand-in for 2D Toolkit's sprite animation (tk2dSpriteAnimator, tk2dSpriteAnimation library,
// tk2dSpriteAnimationClip, tk2dSpriteAnimationFrame). The animator plays a clip frame by frame over
// simulated time (Time.deltaTime, from its Update), shows each frame's sprite when the frame names one,
// raises AnimationEventTriggered on frames that trigger an event, and raises AnimationCompleted when a
// clip that plays once reaches its end (looping clips never complete).
// Blank art: when the library lists no clips, every clip name gives a default clip (10 frames at 30 fps,
// played once, every frame after the first triggering an event), one per name and kept, so changes that
// the game makes to it (fps) stay.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public bool triggerEvent;
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name = string.Empty;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	private const int _DEFAULT_FRAMES = 10;
	private const float _DEFAULT_FPS = 30f;

	[SerializeField] private tk2dSpriteAnimation library;

	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;
	[NonSerialized] public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> AnimationEventTriggered;

	[NonSerialized] private Dictionary<string, tk2dSpriteAnimationClip> _blankClips;
	[NonSerialized] private tk2dSpriteAnimationClip _clip;
	[NonSerialized] private bool _playing;
	[NonSerialized] private bool _paused;
	[NonSerialized] private float _time;
	[NonSerialized] private int _step;	// frames shown since the clip started (counts on past the end when looping)
	[NonSerialized] private int _frame;
	[NonSerialized] private int _playCount;	// changes whenever a clip (re)starts, so callbacks that restart stop the old run

	public tk2dSpriteAnimationClip CurrentClip => _clip;

	public int CurrentFrame => _frame;

	public tk2dSpriteAnimationClip GetClipByName(string name)
	{
		if (library != null && library.clips != null && library.clips.Length > 0)
			return Array.Find(library.clips, clip => clip != null && clip.name == name);

		_blankClips ??= new Dictionary<string, tk2dSpriteAnimationClip>();
		if (!_blankClips.TryGetValue(name, out tk2dSpriteAnimationClip blank))
		{
			blank = new tk2dSpriteAnimationClip { name = name, fps = _DEFAULT_FPS, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once };
			blank.frames = new tk2dSpriteAnimationFrame[_DEFAULT_FRAMES];
			for (int i = 0; i < _DEFAULT_FRAMES; i++)
				blank.frames[i] = new tk2dSpriteAnimationFrame { triggerEvent = i > 0 };
			_blankClips[name] = blank;
		}
		return blank;
	}

	public void Play(string name) => Play(GetClipByName(name));

	// Playing the clip that is already playing leaves it running.
	public void Play(tk2dSpriteAnimationClip clip)
	{
		if (clip == null || (clip == _clip && _playing))
			return;
		Begin(clip, 0);
	}

	public void PlayFromFrame(int frame)
	{
		if (_clip != null)
			Begin(_clip, frame);
	}

	public void PlayFromFrame(string name, int frame)
	{
		tk2dSpriteAnimationClip clip = GetClipByName(name);
		if (clip != null)
			Begin(clip, frame);
	}

	public void Pause() => _paused = true;

	public void Resume() => _paused = false;

	public void Stop()
	{
		_playing = false;
		_paused = false;
	}

	private void Begin(tk2dSpriteAnimationClip clip, int frame)
	{
		_clip = clip;
		_playing = true;
		_paused = false;
		_playCount++;
		int count = FrameCount(clip);
		_step = Mathf.Max(0, Mathf.Min(frame, count - 1));
		_time = clip.fps > 0f ? _step / clip.fps : 0f;
		if (count > 0)
			ShowFrame(_step);
	}

	private void Update()
	{
		if (!_playing || _paused || _clip == null)
			return;

		tk2dSpriteAnimationClip clip = _clip;
		int count = FrameCount(clip);
		bool once = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once;
		if (count == 0)
		{
			if (once)
				Complete(clip);
			return;
		}

		_time += Time.deltaTime;
		int target = clip.fps > 0f ? (int)(_time * clip.fps) : _step;
		int run = _playCount;
		while (_step < target && run == _playCount && _playing)
		{
			_step++;
			if (once && _step >= count)
			{
				Complete(clip);
				return;
			}
			ShowFrame(once ? _step : _step % count);
		}
	}

	private void Complete(tk2dSpriteAnimationClip clip)
	{
		_playing = false;
		AnimationCompleted?.Invoke(this, clip);
	}

	private void ShowFrame(int index)
	{
		_frame = index;
		tk2dSpriteAnimationFrame frame = _clip.frames[index];
		if (frame == null)
			return;
		if (frame.spriteCollection != null)
		{
			tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
			if (sprite != null)
				sprite.SetSprite(frame.spriteCollection, frame.spriteId);
		}
		if (frame.triggerEvent)
			AnimationEventTriggered?.Invoke(this, _clip, index);
	}

	private static int FrameCount(tk2dSpriteAnimationClip clip) => clip.frames != null ? clip.frames.Length : 0;
}

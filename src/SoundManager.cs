using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour
{
	protected const string _FMOD_PATH_PREFIX = "event:/";
	protected const string _UNITY_PATH_PREFIX = "Unity Sound/";

	protected SoundClip _currentMusic;
	protected List<SoundClip> _currentEffects;
	protected Dictionary<SoundClip, KeyValuePair<string, float>> _effectParameters;

	private static SoundManager _instance;
	public static SoundManager Instance
	{
		get
		{
			_instance = _instance == null ? FindObjectOfType(typeof(SoundManager)) as SoundManager : _instance;
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		_currentEffects = new List<SoundClip>();
		_currentMusic = null;
		_effectParameters = new Dictionary<SoundClip, KeyValuePair<string, float>>();

		SystemManager.Instance.mainCamera.gameObject.AddComponent<FMOD_Listener>();
	}

	public void Mute()
	{
		FMOD.Studio.Bus bus;
		if (FMODUnity.RuntimeManager.StudioSystem.getBus("bus:/", out bus) == FMOD.RESULT.OK)
		{
			bus.setMute(true);
		}
	}

	public void Unmute()
	{
		FMOD.Studio.Bus bus;
		if (FMODUnity.RuntimeManager.StudioSystem.getBus("bus:/", out bus) == FMOD.RESULT.OK)
		{
			bus.setMute(false);
		}
	}

	#region All-purpose functions
	public void Play(SoundClip sound, ESOUND_TYPE type = ESOUND_TYPE.FX)
	{
		if (type == ESOUND_TYPE.FX && !PlayerData.SoundFXMuted)
		{
			FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + sound.Path);
			if (_effectParameters.ContainsKey(sound))
			{
				instance.setParameterValue(_effectParameters[sound].Key, _effectParameters[sound].Value);
			}
			instance.start();
			instance.release();
		}
		else if (type == ESOUND_TYPE.FX_LOOP)
		{
			int index = _currentEffects.IndexOf(sound);
			if (index > -1)
			{
				_currentEffects[index].Count++;
			}
			else
			{
				_currentEffects.Add(sound);
				FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + sound.Path);
				instance.start();
				instance.setPaused(PlayerData.SoundFXMuted);
			}
		}
		else if (type == ESOUND_TYPE.MUSIC)
		{
			UnloadSound(type);

			FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + sound.Path);
			instance.start();
			instance.setPaused(PlayerData.MusicMuted);

			_currentMusic = sound;
		}
	}

	public void Pause(ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			for (int i = 0; i < _currentEffects.Count; i++)
			{
				Pause(_currentEffects[i]);
			}
		}

		if ((type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC)
		{
			if (_currentMusic != null)
			{
				Pause(_currentMusic);
			}
		}
	}

	public void Pause(SoundClip sound)
	{
		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		for (int i = 0; i < instances.Length; i++)
		{
			instances[i].setPaused(true);
		}
	}

	public void Resume(ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX && !PlayerData.SoundFXMuted)
		{
			for (int i = 0; i < _currentEffects.Count; i++)
			{
				Resume(_currentEffects[i]);
			}
		}

		if ((type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC && !PlayerData.MusicMuted)
		{
			if (_currentMusic != null)
			{
				Resume(_currentMusic);
			}
		}
	}

	public void Resume(SoundClip sound)
	{
		if (sound == _currentMusic)
		{
			if (PlayerData.MusicMuted)
			{
				return;
			}
		}
		else if (PlayerData.SoundFXMuted)
		{
			return;
		}

		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		for (int i = 0; i < instances.Length; i++)
		{
			instances[i].setPaused(false);
		}
	}

	public void Stop(ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			for (int i = 0; i < _currentEffects.Count; i++)
			{
				Stop(_currentEffects[i]);
			}
		}

		if ((type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC)
		{
			if (_currentMusic != null)
			{
				Stop(_currentMusic);
			}
		}
	}

	public void Stop(SoundClip sound, bool stopAll = true)
	{
		int index = _currentEffects.IndexOf(sound);
		if (index > -1)
		{
			if (_currentEffects[index].Count > 1 && !stopAll)
			{
				_currentEffects[index].Count--;
				return;
			}
			_currentEffects[index].Count = 0;
		}

		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		for (int i = 0; i < instances.Length; i++)
		{
			instances[i].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			instances[i].setPaused(true);
		}
	}

	public void UnloadSound(ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			SoundClip[] effects = _currentEffects.ToArray();
			for (int i = 0; i < effects.Length; i++)
			{
				UnloadSound(effects[i]);
			}
			_currentEffects.Clear();
		}

		if ((type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC)
		{
			if (_currentMusic != null)
			{
				UnloadSound(_currentMusic);
				_currentMusic = null;
			}
		}
	}

	public void UnloadSound(SoundClip sound)
	{
		int index = _currentEffects.IndexOf(sound);
		if (index > -1)
		{
			_currentEffects[index].Count = 0;
			_currentEffects.RemoveAt(index);
		}

		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		for (int i = 0; i < instances.Length; i++)
		{
			instances[i].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			instances[i].release();
		}
	}

	public void SetVolume(float volume, ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			for (int i = 0; i < _currentEffects.Count; i++)
			{
				SetVolume(_currentEffects[i], volume);
			}
		}

		if ((type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC && _currentMusic != null)
		{
			SetVolume(_currentMusic, volume);
		}
	}
	
	public void SetVolume(SoundClip sound, float volume)
	{
		volume = volume < 0 ? 0 : volume;

		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		for (int i = 0; i < instances.Length; i++)
		{
			instances[i].setVolume(volume);
		}
	}
	#endregion

	#region Variables control
	public float GetVolume(SoundClip sound)
	{
		float volume = 1;

		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		if (instances.Length > 0)
		{
			instances[0].getVolume(out volume);
		}

		return volume;
	}

	public void SetSoundParameter(string parameter, float value, ESOUND_TYPE soundType = ESOUND_TYPE.MUSIC, SoundClip clip = null)
	{
		if (soundType == ESOUND_TYPE.MUSIC || soundType == ESOUND_TYPE.EVERYTHING)
		{
			if (_currentMusic == null) return;

			FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + _currentMusic.Path);
			FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

			eventDescription.getInstanceList(out instances);

			for (int i = 0; i < instances.Length; i++)
			{
				instances[i].setParameterValue(parameter, value);
			}
		}

		if (soundType == ESOUND_TYPE.FX || soundType == ESOUND_TYPE.FX_LOOP || soundType == ESOUND_TYPE.EVERYTHING)
		{
			if (clip == null) return;

			if (!_effectParameters.ContainsKey(clip))
			{
				_effectParameters.Add(clip, new KeyValuePair<string, float>(parameter, value));
			}
			else
			{
				_effectParameters[clip] = new KeyValuePair<string, float>(parameter, value);
			}

			if (!_currentEffects.Contains(clip)) return;

			FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + clip.Path);
			FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

			eventDescription.getInstanceList(out instances);

			for (int i = 0; i < instances.Length; i++)
			{
				instances[i].setParameterValue(parameter, value);
			}
		}
	}
	#endregion

	public void FadeSound(bool isFadeOut, float time, ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING, System.Action callback = null)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			for (int i = 0; i < _currentEffects.Count; i++)
			{
				StartCoroutine(FadeCoroutine(_currentEffects[i], isFadeOut, time, callback));
			}
		}

		if ((type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC)
		{
			if (_currentMusic != null)
			{
				StartCoroutine(FadeCoroutine(_currentMusic, isFadeOut, time, callback));
			}
		}
	}

	public void FadeSound(SoundClip sound, bool isFadeOut, float time, System.Action callback = null)
	{
		StartCoroutine(FadeCoroutine(sound, isFadeOut, time, callback));
	}

	protected IEnumerator FadeCoroutine(SoundClip sound, bool isFadeOut, float time, System.Action callback = null)
	{
		if (sound == null) yield break;

		float volume = GetVolume(sound);
		float goal = isFadeOut ? 0 : volume;
		float start = isFadeOut ? volume : 0;
		float current = 0;

		volume = start;
		SetVolume(sound, volume);

		while (current < time)
		{
			yield return new WaitForEndOfFrame();
			current += Time.deltaTime;

			volume = SystemManager.EaseOutQuad(start, goal, current / time);
			SetVolume(sound, volume);
		}

		SetVolume(sound, volume);

		if (callback != null)
		{
			callback();
		}
	}
}

/*
 * Plays, pauses, stops, fades and sets parameters on FMOD Studio events for the game, turning each
 * SoundClip's Path into an event path. One-shot effects are started and released at once and never
 * tracked, while looping effects go into _currentEffects and the single music track into
 * _currentMusic. The bulk Pause, Resume, Stop, UnloadSound, SetVolume and FadeSound overloads
 * reach only those tracked clips, choosing them by masking ESOUND_TYPE bits. The per-clip
 * overloads act on every live instance of the clip's event, found through its event description
 * rather than a stored handle. Awake must run first, since it creates the collections every method
 * uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Prepended to SoundClip.Path to form an FMOD event path, so a Path of "UI/Click" becomes
	/// "event:/UI/Click".
	/// </summary>
	protected const string _FMOD_PATH_PREFIX = "event:/";
	protected const string _UNITY_PATH_PREFIX = "Unity Sound/";

	/// <summary>
	/// The one tracked music clip, or null; Play with MUSIC replaces it, and UnloadSound with a
	/// MUSIC mask clears it, but Stop leaves it set.
	/// </summary>
	protected SoundClip _currentMusic;
	/// <summary>
	/// Holds looping effects only, each at most once as matched by IndexOf; repeat plays raise the
	/// clip's Count instead of adding it again.
	/// </summary>
	protected List<SoundClip> _currentEffects;
	/// <summary>
	/// One parameter name and value per clip; setting another name for the same clip replaces the
	/// whole pair.
	/// </summary>
	protected Dictionary<SoundClip, KeyValuePair<string, float>> _effectParameters;

	private static SoundManager _instance;
	public static SoundManager Instance
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed manager as null, so a fresh
			// search runs; the property returns null when no SoundManager exists in the scene.
			_instance = _instance == null ? FindObjectOfType(typeof(SoundManager)) as SoundManager : _instance;
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		_currentEffects = new List<SoundClip>();
		_currentMusic = null;
		_effectParameters = new Dictionary<SoundClip, KeyValuePair<string, float>>();

		// Adds an FMOD listener to the main camera each time Awake runs, so SystemManager.Instance
		// and its mainCamera must already be set.
		SystemManager.Instance.mainCamera.gameObject.AddComponent<FMODUnity.StudioListener>();
	}

	public void Mute()
	{
		FMOD.Studio.Bus bus;
		// "bus:/" is the FMOD Studio master bus, so this silences every event regardless of the
		// PlayerData mute flags; if getBus fails, nothing happens.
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
		// Equality, not a mask, picks the branch here, so FX_LOOP (17) skips this one-shot path;
		// while effects are muted a one-shot is dropped outright rather than started paused.
		if (type == ESOUND_TYPE.FX && !PlayerData.SoundFXMuted)
		{
			FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + sound.Path);
			if (_effectParameters.ContainsKey(sound))
			{
				// Only one-shots receive a stored parameter at creation; the loop branch below
				// starts without it.
				instance.setParameterValue(_effectParameters[sound].Key, _effectParameters[sound].Value);
			}
			instance.start();
			// Releasing right after start lets FMOD free the instance once it finishes, which is
			// why one-shots are never tracked.
			instance.release();
		}
		else if (type == ESOUND_TYPE.FX_LOOP)
		{
			int index = _currentEffects.IndexOf(sound);
			if (index > -1)
			{
				// The first Play adds the clip without touching Count; only later plays of a clip
				// already in the list raise it.
				_currentEffects[index].Count++;
			}
			else
			{
				_currentEffects.Add(sound);
				FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + sound.Path);
				instance.start();
				// Muted loops still start but are paused at once, so a later Resume can unpause
				// them.
				instance.setPaused(PlayerData.SoundFXMuted);
			}
		}
		else if (type == ESOUND_TYPE.MUSIC)
		{
			// Stops and releases the previous track and clears _currentMusic first, so playing the
			// same clip again restarts it.
			UnloadSound(type);

			FMOD.Studio.EventInstance instance = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + sound.Path);
			instance.start();
			instance.setPaused(PlayerData.MusicMuted);

			_currentMusic = sound;
		}
	}

	public void Pause(ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		// A mask of FX or FX_LOOP both pass this test, and either one pauses every tracked loop.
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
		// Pauses all instances of the event, including one-shots that share the clip's path.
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
		// A muted category is skipped entirely, leaving its instances paused.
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
		// The mute flag checked depends on whether the clip is the current music; any other clip
		// counts as an effect.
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
			// Stop(SoundClip) removes entries from _currentEffects, so the loop walks a copy to
			// avoid skipping items.
			SoundClip[] effects = _currentEffects.ToArray();
			for (int i = 0; i < effects.Length; i++)
			{
				Stop(effects[i]);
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

	/// <summary>
	/// With stopAll false a loop played several times only loses one count; for example, a Count of
	/// 3 drops to 2 and the sound keeps playing, while a Count of 1 falls through to a full stop.
	/// </summary>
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
			_currentEffects.RemoveAt(index);
		}

		FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + sound.Path);
		FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

		eventDescription.getInstanceList(out instances);

		for (int i = 0; i < instances.Length; i++)
		{
			// Instances are stopped and paused but not released, unlike UnloadSound.
			instances[i].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			instances[i].setPaused(true);
		}
	}

	public void UnloadSound(ESOUND_TYPE type = ESOUND_TYPE.EVERYTHING)
	{
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			// Copied for the same reason as in Stop, since UnloadSound(SoundClip) removes each
			// entry from the list.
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
		// Removes the clip whatever its Count, then stops and releases every instance of its
		// event.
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
			// Only tracked loops and music are reached; one-shot effects keep their own volume.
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
		// Negative values are raised to 0, but there is no upper bound, so 1.5 is passed on as
		// 1.5.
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
		// Returns 1 when no instance exists and otherwise reads only the first instance, so mixed
		// volumes across instances are not seen.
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
		// Music uses only the live instances of the current track; the value is not stored, so a
		// later Play of new music starts without it.
		if ((soundType == ESOUND_TYPE.MUSIC || soundType == ESOUND_TYPE.EVERYTHING) && _currentMusic != null)
		{
			FMOD.Studio.EventDescription eventDescription = FMODUnity.RuntimeManager.GetEventDescription(_FMOD_PATH_PREFIX + _currentMusic.Path);
			FMOD.Studio.EventInstance[] instances = new FMOD.Studio.EventInstance[0];

			eventDescription.getInstanceList(out instances);

			for (int i = 0; i < instances.Length; i++)
			{
				instances[i].setParameterValue(parameter, value);
			}
		}

		// These are equality checks, so a combined mask other than EVERYTHING reaches neither
		// branch.
		if (soundType == ESOUND_TYPE.FX || soundType == ESOUND_TYPE.FX_LOOP || soundType == ESOUND_TYPE.EVERYTHING)
		{
			// A null clip ends the call here, after any music update above has already been
			// applied.
			if (clip == null) return;

			if (!_effectParameters.ContainsKey(clip))
			{
				_effectParameters.Add(clip, new KeyValuePair<string, float>(parameter, value));
			}
			else
			{
				_effectParameters[clip] = new KeyValuePair<string, float>(parameter, value);
			}

			// The stored pair reaches live instances only for tracked loops; a one-shot picks it
			// up on its next Play.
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
		bool fadeMusic = (type & ESOUND_TYPE.MUSIC) == ESOUND_TYPE.MUSIC && _currentMusic != null;
		if ((type & ESOUND_TYPE.FX) == ESOUND_TYPE.FX)
		{
			for (int i = 0; i < _currentEffects.Count; i++)
			{
				// Only the coroutine started last gets the callback: the music fade if one runs,
				// otherwise the last effect; with no music and no loops the callback is never
				// called.
				StartCoroutine(FadeCoroutine(_currentEffects[i], isFadeOut, time, !fadeMusic && i == _currentEffects.Count - 1 ? callback : null));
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

	/// <summary>
	/// A null sound ends the coroutine without calling the callback.
	/// </summary>
	protected IEnumerator FadeCoroutine(SoundClip sound, bool isFadeOut, float time, System.Action callback = null)
	{
		if (sound == null) yield break;

		float volume = GetVolume(sound);
		// A fade-in always runs from 0 to 1 whatever the current volume, while a fade-out starts
		// from the volume read off the first instance.
		float goal = isFadeOut ? 0 : 1;
		float start = isFadeOut ? volume : 0;
		float current = 0;

		volume = start;
		SetVolume(sound, volume);

		// With time zero or less the loop never runs, so the final SetVolume reapplies the start
		// value and the callback still fires.
		while (current < time)
		{
			yield return new WaitForEndOfFrame();
			// Time.deltaTime is scaled by Time.timeScale, so a fade stalls while timeScale is 0.
			current += Time.deltaTime;

			// current can pass time on the last frame; with time 1 and elapsed time 1.02 the
			// fraction handed to EaseOutQuad is 1.02.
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

/*
 * Defines the sound identifiers. ESOUND_TYPE holds categories of sound whose values combine by
 * bitwise OR. ESOUND names every music track, effect and voice line the game can request, each
 * member taking an implicit value by its position from zero.
 */

// Types of sounds
public enum ESOUND_TYPE : int
{
    /// <summary>
    /// FX is 1. FX_LOOP is 17, that is 16 | 1, so it also carries the FX bit, and a test (type
    /// &amp; FX) != 0 is true for looping effects too.
    /// </summary>
    FX = 1,
    /// <summary>
    /// Play compares types with ==, so there FX_LOOP takes the looping path, while the mask tests
    /// elsewhere treat it as FX as well.
    /// </summary>
    FX_LOOP = 17,
    /// <summary>
    /// MUSIC is 256, a bit apart from both effect bits.
    /// </summary>
    MUSIC = 256,
    /// <summary>
    /// EVERYTHING is 273 = 256 | 16 | 1, the union of MUSIC and FX_LOOP, so masking any of the
    /// three categories with it leaves that category unchanged.
    /// </summary>
    EVERYTHING = 273,
}

// Sounds
public enum ESOUND
{
    // Music
    MUSIC_MENU,
    /// <summary>
    /// Values are implicit: MUSIC_MENU is 0, MUSIC_BOSS is 1, and so on up to MUSIC_CHAMP at 8.
    /// Inserting a member shifts every later value, so any stored integer would then name a
    /// different sound.
    /// </summary>
    MUSIC_BOSS,
    MUSIC_GAMEPLAY1,
    MUSIC_GAMEPLAY2,
    MUSIC_GAMEPLAY3,
    MUSIC_GAMEPLAY1_SMASHTIME,
    MUSIC_GAMEPLAY2_SMASHTIME,
    MUSIC_GAMEPLAY3_SMASHTIME,
    MUSIC_CHAMP,

    // Sound FX
    FX_ANIMALS_APPEAR,
    /// <summary>
    /// Effects continue the numbering after the music, so FX_ANIMALS_APPEAR is 9 and
    /// FX_ANIMALS_DEATH is 10.
    /// </summary>
    FX_ANIMALS_DEATH,

    FX_ENEMY_PURPLE_APPEAR,
    FX_ENEMY_PURPLE_RUN_LOOP,
    FX_ENEMY_PURPLE_MOUTH,

    FX_ENEMY_BLUE_APPEAR,
    FX_ENEMY_BLUE_RUN_LOOP,
    FX_ENEMY_BLUE_MOUTH,

    FX_ENEMY_GREEN_APPEAR,
    FX_ENEMY_GREEN_RUN_LOOP,
    FX_ENEMY_GREEN_MOUTH,

    FX_ENEMY_RED_APPEAR,
    FX_ENEMY_RED_RUN_LOOP,
    FX_ENEMY_RED_MOUTH,

    FX_ENEMY_BLARGH_RUN_LOOP,

    FX_ENEMY_SPLASH,
    FX_ENEMY_ATTACK,
    FX_ENEMY_EATING_HERO_LOOP,

    FX_ENEMY_BLERGH_JUMP,
    FX_ENEMY_BLERGH_LAND,

    FX_ENEMY_BLIRGH_APPEAR,
    FX_ENEMY_BLIRGH_DISAPPEAR,

    FX_SMASH,

    FX_LAST_HIT_SLOW_MOTION,

    FX_UI_CLICK,
    FX_UI_BACK_CLICK,
    FX_UI_SWIPE,
    FX_UI_CRYSTALS_1,
    FX_UI_CRYSTALS_6,
    FX_UI_CRYSTALS_12,
    FX_UI_CRYSTALS_30,
    FX_UI_CRYSTALS_60,
    FX_UI_CRYSTALS_90,
    FX_UI_MISSION_COMPLETE,
    FX_UI_CAT_DORRAVIA,
    FX_UI_MYSTERY_BOX_SHAKE,
    FX_UI_MYSTERY_BOX_OPEN,
    FX_UI_THUNDER,
    FX_UI_PAUSE_1,
    FX_UI_PAUSE_2,
    FX_UI_PAUSE_3,
    FX_UI_STORE_CLICK,
    FX_UI_HEROES_CLICK,
    FX_UI_SKINS_FRIENDS_CLICK,
    FX_UI_CHAMPIONSHIP_CLICK,
    FX_UI_ENERGY_FULL_REFILL,
    FX_UI_UNLOCK_HERO,
    FX_UI_PRIZECHEST_COINS,
    FX_UI_PRIZECHEST_ENERGY,
    FX_UI_PRIZECHEST_STAR1,
    FX_UI_PRIZECHEST_STAR2,
    FX_UI_PRIZECHEST_STAR3,
    FX_UI_PRIZECHEST_OPEN1,
    FX_UI_PRIZECHEST_OPEN2,
    FX_UI_PRIZECHEST_OPEN3,
    FX_UI_PRIZECHEST_CLICK,
    FX_UI_PRIZECHEST_APPEAR,
    FX_UI_STARS_APPEAR,
    FX_UI_GAINDIAMONDS_1,
    FX_UI_CHAMP_COINS,
    FX_UI_MENU_FLYOUT,
    FX_UI_CHAMP_FINISH_FLASH,
    FX_UI_CHAMP_LOOT_FILL,
    FX_UI_MENU_GOALS,
    FX_UI_MENU_FLYIN,
    FX_UI_CHAMP_TIMEOUT,
    FX_UI_PLAY_BUTTON,

    FX_WIN,
    FX_GAMEOVER,
    FX_HIGHSCORE,
    FX_LEVEL_OPEN_GATE,
    FX_LEVEL_SMASH_GRASS,
    FX_LEVEL_SMASH_DIRT,

    FX_CHAMP_MISSHIT,
    FX_CHAMP_TIMEHIT,

    FX_TUTORIAL_PORTALHUM,
    FX_TUTORIAL_PORTALCLOSE,
    FX_DORRAVIA_MOVEMENT,

    /// <summary>
    /// Each hero's voice lines form a block of six consecutive values, and most heroes keep the
    /// same ATTACK to VICTORY_UNLOCKED order.
    /// </summary>
    VO_AGNES_ATTACK,
    VO_AGNES_CAUGHT,
    VO_AGNES_MISSION_FAILED,
    VO_AGNES_POWER,
    VO_AGNES_SELECTED,
    VO_AGNES_VICTORY_UNLOCKED,

    VO_ANIKIBOBO_ATTACK,
    VO_ANIKIBOBO_CAUGHT,
    VO_ANIKIBOBO_MISSION_FAILED,
    VO_ANIKIBOBO_POWER,
    VO_ANIKIBOBO_SELECTED,
    VO_ANIKIBOBO_VICTORY_UNLOCKED,

    VO_HAKA_ATTACK,
    VO_HAKA_CAUGHT,
    VO_HAKA_MISSION_FAILED,
    VO_HAKA_POWER,
    VO_HAKA_SELECTED,
    VO_HAKA_VICTORY_UNLOCKED,

    VO_ZOE_ATTACK,
    VO_ZOE_CAUGHT,
    VO_ZOE_MISSION_FAILED,
    VO_ZOE_POWER,
    VO_ZOE_SELECTED,
    VO_ZOE_VICTORY_UNLOCKED,

    VO_SEBASTIAN_ATTACK,
    VO_SEBASTIAN_CAUGHT,
    VO_SEBASTIAN_MISSION_FAILED,
    VO_SEBASTIAN_POWER,
    VO_SEBASTIAN_SELECTED,
    VO_SEBASTIAN_VICTORY_UNLOCKED,

    VO_TUCCA_ATTACK,
    VO_TUCCA_CAUGHT,
    VO_TUCCA_MISSION_FAILED,
    VO_TUCCA_POWER,
    VO_TUCCA_SELECTED,
    VO_TUCCA_VICTORY_UNLOCKED,

    VO_CATRINA_ATTACK,
    VO_CATRINA_CAUGHT,
    VO_CATRINA_MISSION_FAILED,
    VO_CATRINA_POWER,
    VO_CATRINA_SELECTED,
    VO_CATRINA_VICTORY_UNLOCKED,

    /// <summary>
    /// Hogar's block lists SELECTED second, so SELECTED sits at offset 1 from ATTACK here instead
    /// of 4 as for the other heroes.
    /// </summary>
    VO_HOGAR_ATTACK,
    VO_HOGAR_SELECTED,
    VO_HOGAR_CAUGHT,
    VO_HOGAR_MISSION_FAILED,
    VO_HOGAR_POWER,
    VO_HOGAR_VICTORY_UNLOCKED,

    /// <summary>
    /// Dorravia has four voice values, not a six-value block.
    /// </summary>
    VO_DORRAVIA_ANGRY,
    VO_DORRAVIA_HAPPY,
    VO_DORRAVIA_SCARED,
    VO_DORRAVIA_HEY,

    /// <summary>
    /// Three values for each creature, in the order lion, unicorn, wolfie.
    /// </summary>
    MYSTICS_LION1,
    MYSTICS_LION2,
    MYSTICS_LION3,
    MYSTICS_UNICORN1,
    MYSTICS_UNICORN2,
    MYSTICS_UNICORN3,
    MYSTICS_WOLFIE1,
    MYSTICS_WOLFIE2,
    MYSTICS_WOLFIE3,

    PAUSE_ALL,

    /// <summary>
    /// Members below PAUSE_ALL sit outside their thematic groups; for example,
    /// FX_ENEMY_BLARGH_APPEAR is apart from FX_ENEMY_BLARGH_RUN_LOOP. Adding members at the end
    /// like this leaves every earlier value unchanged.
    /// </summary>
    FX_ENEMY_APPEAR_BOUNCINI,
    FX_ENEMY_WORMINI_JUMPIN,
    FX_ENEMY_WORMINI_SLIDEOUT,
    FX_ENEMY_WORMINI_SLIDEIN,
    FX_ENEMY_WORMINI_JUMPOUT,
    FX_ENEMY_WORMINI_OPENHOLE,
    FX_ENEMY_BLARGH_APPEAR,

    FX_COMBO_HIT,
    FX_COMBO_MULTIUP,

    FX_SMASH_HERO,

    FX_UI_DAILYPRIZES,
    FX_UI_GOALS_FLYIN,
};

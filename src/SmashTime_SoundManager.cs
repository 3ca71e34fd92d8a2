using System.Collections.Generic;

public class SmashTime_SoundManager : SoundManager {
    #region FMOD parameters
    public const string LAST_HIT_FMOD_PARAMETER = "LastHit";
    public const string BLARGHS_FMOD_PARAMETER = "Blarghs";
    public const string FINAL_SECS_FMOD_PARAMETER = "FinalSecs";
    public const string LEVEL_FMOD_PARAMETER = "Level";
    public const string HITS_FMOD_PARAMETER = "Hits";
    public const string MULTI_FMOD_PARAMETER = "Multi";
    #endregion

    #region Variables
    protected List<ESOUND> _musicBuffer;
    #endregion

    #region Private Properties
    FMOD.Studio.EventInstance _pauseAll;

    bool _isPlayingMusic;
    #endregion

    #region Unity
    #region Flow
    /// <summary>
    /// Initial actions
    /// </summary>
    private void Awake() {
        _musicBuffer = new List<ESOUND>() { ESOUND.MUSIC_GAMEPLAY1, ESOUND.MUSIC_GAMEPLAY2, ESOUND.MUSIC_GAMEPLAY3 };
        base.Awake();
    }
    #endregion
    #region Events
    private void OnEnable()
    {
        LevelManager.EventNewLevelState += LevelStateChanged;
        ArenaManager.EventNewArenaState += ArenaStateChanged;
    }

    private void OnDisable()
    {
        LevelManager.EventNewLevelState -= LevelStateChanged;
        ArenaManager.EventNewArenaState -= ArenaStateChanged;
    }

    void OnLevelWasLoaded(int level) {
    }
    #endregion
    #endregion

    #region Public Methods

    /// <summary>
    /// Force unpausing all sounds
    /// </summary>
    public void ForceUnpause() {
        if (_pauseAll != null) {
            _pauseAll.setParameterValue("Unpause", 1);
        }
    }
    #endregion

    #region Public Methods

    public static SmashTime_SoundManager GetInstance() {
        return (SmashTime_SoundManager)Instance;
    }


    /// <summary>
    /// Play music depending on current scene.
    /// </summary>
    public void PlayMusic() {
        if (_isPlayingMusic)
            return;
        _isPlayingMusic = true;

        ESOUND music = ESOUND.MUSIC_GAMEPLAY1;

        if ((Loader.CurrentScene == ESCENE.LEVEL || Loader.CurrentScene == ESCENE.ARENA) && _musicBuffer.Count == 0) {
            _musicBuffer.Clear();
            _musicBuffer.Add(ESOUND.MUSIC_GAMEPLAY1);
            _musicBuffer.Add(ESOUND.MUSIC_GAMEPLAY2);
            _musicBuffer.Add(ESOUND.MUSIC_GAMEPLAY3);
        }

        switch (Loader.CurrentScene) {
            case ESCENE.LEVEL:
                if (LevelManager.GetInstance().CurrentLevel.isBossLevel) {
                    music = ESOUND.MUSIC_BOSS;
                } else {
                    music = _musicBuffer[UnityEngine.Random.Range(0, _musicBuffer.Count)];
                    _musicBuffer.Remove(music);
                }
                break;
            case ESCENE.ARENA:
                music = ESOUND.MUSIC_CHAMP;
                _musicBuffer.Remove(music);
                break;
        }

		Play(music, ESOUND_TYPE.MUSIC);

	}

    /// <summary>
    /// Play a sound loaded in ResourceData
    /// </summary>
    /// <param name="soundID">Sound ID</param>
    public void Play(ESOUND soundID, ESOUND_TYPE type = ESOUND_TYPE.FX) {
        Play(ResourceData.SOUND_PATH[soundID], type);
    }

    /// <summary>
    /// Pause the specified sound
    /// </summary>
    /// <param name="soundID"></param>
    public void Pause(ESOUND soundID) {
        Pause(ResourceData.SOUND_PATH[soundID]);
    }

    /// <summary>
    /// Resume the specified sound
    /// </summary>
    /// <param name="soundID"></param>
    public void Resume(ESOUND soundID) {
        Resume(ResourceData.SOUND_PATH[soundID]);
    }

    /// <summary>
    /// Stop the specified sound.
    /// </summary>
    /// <param name="soundID">Sound identifier</param>
    /// <param name="stopAll">Stop state</param>
    public void Stop(ESOUND soundID, bool stopAll = true) {
        Stop(ResourceData.SOUND_PATH[soundID], stopAll);
    }

    /// <summary>
    /// Unload the specified sound.
    /// </summary>
    /// <param name="soundID">Sound identifier</param>
    public void UnloadSound(ESOUND soundID) {
        UnloadSound(ResourceData.SOUND_PATH[soundID]);
    }

    /// <summary>
    /// Sets the sound volume.
    /// </summary>
    /// <param name="soundID">Sound identifier</param>
    /// <param name="volume">Sound volume</param>
    public void SetVolume(ESOUND soundID, float volume) {
        SetVolume(ResourceData.SOUND_PATH[soundID], volume);
    }

    /// <summary>
    /// Gets the sound volume.
    /// </summary>
    /// <returns>The sound volume.</returns>
    /// <param name="soundID">Sound identifier</param>
    public float GetVolume(ESOUND soundID) {
        return GetVolume(ResourceData.SOUND_PATH[soundID]);
    }

    /// <summary>
    /// Fades sound.
    /// </summary>
    /// <param name="soundID">Sound identifier.</param>
    /// <param name="isFadeOut">True if the action is a fade out.</param>
    /// <param name="time">Time in seconds for the action.</param>
    /// <param name="callback">Callback called after the action finishes.</param>
    public void FadeSound(ESOUND soundID, bool isFadeOut, float time, System.Action callback = null) {
        StartCoroutine(FadeCoroutine(ResourceData.SOUND_PATH[soundID], isFadeOut, time, callback));
    }

    #endregion

    #region Events
    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        // Level paused
        if (newState == ELEVEL_STATE.PAUSE || newState == ELEVEL_STATE.GAME_OVER
            || (newState == ELEVEL_STATE.START && (previousState == ELEVEL_STATE.GAME_OVER || previousState == ELEVEL_STATE.SUCCESS || previousState == ELEVEL_STATE.PAUSE)))
        {
            if (_pauseAll == null)
                _pauseAll = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + ResourceData.SOUND_PATH[ESOUND.PAUSE_ALL].Path);
            else
                _pauseAll.setParameterValue("Unpause", 0);
            _pauseAll.start();
        }
        // Level exited state
        else if (newState == ELEVEL_STATE.PLAYING && _pauseAll != null)
        {
            _pauseAll.setParameterValue("Unpause", 1);
        }

        //Is this a restart or start
        if (newState == ELEVEL_STATE.START)
        {
            _isPlayingMusic = false;
        }
    }

    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
    {
        switch (newState)
        {
            case EARENA_STATE.START:
                _isPlayingMusic = false;
                break;
            case EARENA_STATE.PAUSE:
            case EARENA_STATE.GAME_OVER:
                if (_pauseAll == null)
                    _pauseAll = FMODUnity.RuntimeManager.CreateInstance(_FMOD_PATH_PREFIX + ResourceData.SOUND_PATH[ESOUND.PAUSE_ALL].Path);
                else
                    _pauseAll.setParameterValue("Unpause", 0);
                _pauseAll.start();
                break;
            case EARENA_STATE.PLAYING:
                if (_pauseAll != null)
                    _pauseAll.setParameterValue("Unpause", 1);
                break;
        }
    }
    #endregion
}

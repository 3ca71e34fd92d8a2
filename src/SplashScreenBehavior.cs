/*
 * Makes an enemy announce and then perform a splash, which marks it missed and throws splats
 * across the screen. While idle, an enemy with no wave path rolls a percent chance once per check
 * interval. It must be moving, inside the splash area and not crowding another splashing enemy.
 * Path enemies are started through CheckBehavior instead. While announcing, Update counts down a
 * random delay and toggles a flash whose period shortens as the splash nears. When the delay runs
 * out, SplashScreen spawns one splat per original life point and stops the behavior. Timing and
 * chance come from the tutorial arena phase, the enemy's behaviors data or the next waypoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class SplashScreenBehavior : EnemyBehavior
{
    /// <summary>
    /// Distance on x and on y inside which another actively splashing enemy blocks this one from
    /// starting.
    /// </summary>
    private const float _NEARBY_SPLASH_SCREEN_ENEMY_LIMIT = 1.5f;

    private readonly float _sideLimit;
    private readonly float _topLimit;
    private readonly bool _overlapSplashScreen;

    // Text flash options
    private readonly List<float>           _announceTimes;
    /// <summary>
    /// Keys are seconds left before the splash; values are the flash toggle period used from that
    /// point down. Lookups take the first key in _announceTimes that is not above the time left.
    /// With keys in the listed order, 1.7 s left matches 1.5 and flashes every 0.25 s.
    /// </summary>
    private readonly Dictionary<float, float> _announceTimeFlashTime = new Dictionary<float, float>()
    {
        { 2.0f, .3f },
        { 1.5f, .25f },
        { 1.0f, .2f },
        { 0.5f, .1f },
        { 0.0f, .05f },
    };

    private int   _chanceSplashScreen;
    private float _timeLeftToSplash;
    private float _lastCheckTime;
    private float _timeBetweenChecks;
    private float _flashDuration;
    private float _lastFlashDuration;
    private bool  _isAnnouncing;


    public SplashScreenBehavior( Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks ) : base( enemy, EENEMY_BEHAVIOR.SPLASH_SCREEN, callbacks )
    {
        GameManager manager = GameManager.Instance;

        // In the tutorial, or in a level that allows it, splashes may overlap, and CanSplashScreen
        // skips its crowding check.
        _overlapSplashScreen = manager.GameMode == EGAME_MODE.TUTORIAL || manager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overlapSplashScreen;

        _sideLimit    = manager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overrideSideLimit ? LevelManager.GetInstance().CurrentLevel.splashScreenSideLimit : _SPECIAL_BEHAVIOR_SIDE_LIMIT;
        // The side limit is scaled by the screen's width-to-height ratio; e.g. a limit of 3 on a
        // 1920x1080 screen becomes about 5.33.
        _sideLimit    = _sideLimit / Screen.height * Screen.width;
        _topLimit     = manager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overrideTopLimit ? LevelManager.GetInstance().CurrentLevel.splashScreenTopLimit : _SPECIAL_BEHAVIOR_TOP_LIMIT;
        _announceTimes = new List<float>( _announceTimeFlashTime.Keys );
    }


    public override void Start()
    {
        base.Start();

        // Enemies with no path read their settings from the tutorial arena's current phase or from
        // their behaviors data. Path enemies read them from the waypoint they are heading to.
        if ( _enemy.WavePath == null )
        {
            if ( GameManager.Instance.GameMode == EGAME_MODE.TUTORIAL )
            {
                Arena arena = ArenaManager.GetInstance().CurrentArena;

                _timeBetweenChecks = arena.RANDOM_SPLASH_SCREEN_INTERVAL[arena.CurrentPhase];
                _chanceSplashScreen = arena.RANDOM_SPLASH_SCREEN_CHANCE[arena.CurrentPhase];
                _enemy.BehaviorsData.MinTimeSplashScreen = arena.RANDOM_SPLASH_SCREEN_MIN_TIME[arena.CurrentPhase];
                _enemy.BehaviorsData.MaxTimeSplashScreen = arena.RANDOM_SPLASH_SCREEN_MAX_TIME[arena.CurrentPhase];
            }
            else
            {
                _timeBetweenChecks = _enemy.BehaviorsData.CheckSplashScreenInterval;
                _chanceSplashScreen = _enemy.BehaviorsData.ChanceSplashScreen;
            }

            // Float Random.Range includes both ends, so the announce delay can equal either bound.
            _timeLeftToSplash = Random.Range( _enemy.BehaviorsData.MinTimeSplashScreen, _enemy.BehaviorsData.MaxTimeSplashScreen );
        }
        else
        {
            Waypoint waypoint = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex];

            _timeBetweenChecks = waypoint.checkSplashScreenInterval;
            _chanceSplashScreen = waypoint.chanceSplashScreen;
            _timeLeftToSplash = Random.Range( _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].minSplashScreenTime, _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].maxSplashScreenTime );
        }

        // Picks the first flash period for the delay. If the delay is below every key,
        // _flashDuration keeps whatever value it already had.
        for ( int i = 0; i < _announceTimes.Count; i++ )
        {
            if ( _timeLeftToSplash < _announceTimes[i] ) continue;

            _flashDuration = _announceTimeFlashTime[_announceTimes[i]];
            break;
        }

        _lastCheckTime = 0.0f;
        _lastFlashDuration = 0.0f;
        // Update only counts down while this is true, and it turns false once the splash fires.
        _isAnnouncing = true;

        _enemy.BehaviorsData.ToggleFlash( EFLASH_STATE.ON );
        
        _enemy.PlayAnimation( EENEMY_ANIMATIONS.ANNOUNCE_SPLASH_SCREEN );
    }

    public override void Reset()
    {
        base.Reset();

        _chanceSplashScreen = _enemy.BehaviorsData.ChanceSplashScreen;
        _timeBetweenChecks = _enemy.BehaviorsData.CheckSplashScreenInterval;
        // Starting the check timer at a random point within one interval staggers the first roll
        // after a reset.
        _lastCheckTime = Random.Range( 0.0f, _enemy.BehaviorsData.CheckSplashScreenInterval );
        _lastFlashDuration = 0.0f;
    }

    public override void Stop()
    {
        // Clearing the timer makes the next idle roll wait a full interval.
        _lastCheckTime = 0.0f;

        base.Stop();
    }

    public override void Update( float deltaTime )
    {
        if ( IsActive )
        {
            if ( !_isAnnouncing ) return;

            _timeLeftToSplash -= deltaTime;

            _lastFlashDuration += deltaTime;

            if ( _timeLeftToSplash <= 0.0f )
            {
                _isAnnouncing = false;

                SplashScreen();
            }
            else
            {
                // Each time the period elapses, the flash flips and the period is picked again
                // from the time left, so flashing speeds up. With 0.8 s left the key 0.5 applies,
                // giving 0.1 s.
                if ( _lastFlashDuration >= _flashDuration )
                {
                    for ( int i = 0; i < _announceTimes.Count; i++ )
                    {
                        if ( _timeLeftToSplash < _announceTimes[i] ) continue;

                        _flashDuration = _announceTimeFlashTime[_announceTimes[i]];

                        _lastFlashDuration = 0.0f;
                        _enemy.BehaviorsData.ToggleFlash( _enemy.BehaviorsData.IsFlashOn ? EFLASH_STATE.OFF : EFLASH_STATE.ON );
                        break;
                    }
                }
            }
        }
        else
        {
            // Idle rolls are skipped while the enemy is still on its path, targeting the hero or
            // not in the move state.
            if ( _enemy.WavePath != null && !_enemy.WavePath.HasLeftPath ||
                _enemy.BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].IsActive || _enemy.CurrentState.StateType != EENEMY_STATE.MOVE || _enemy.CurrentState.StateType == EENEMY_STATE.SMASHED )
            {
                return;
            }

            _lastCheckTime += deltaTime;

            if ( _lastCheckTime < _timeBetweenChecks ) return;

            // The roll runs from 1 to 100, so a chance of 30 passes on 30 values. A failed roll
            // restarts the interval.
            int chanceSplashScreen = Random.Range( 1, 101 );

            if ( chanceSplashScreen > _chanceSplashScreen )
            {
                _lastCheckTime = 0.0f;

                return;
            }

            // A passed roll still needs the area and crowding checks; if either fails, the
            // interval restarts.
            if ( InSplashScreenArea() && CanSplashScreen() )
            {
                Start();
            }
            else
            {
                _lastCheckTime = 0.0f;
            }
        }
    }

    public bool InSplashScreenArea()
    {
        // True while on a pattern-defined wave that has not been left. Otherwise true when the
        // enemy is below the top limit and within the side limit either side of x = 0.
        return _enemy.WavePath != null && _enemy.WavePath.Waypoints[0].wave.waveType == EWAVE_TYPE.PATTERN_DEFINED && !_enemy.WavePath.HasLeftPath ||
               _enemy.CachedTransform.position.y < _topLimit && Mathf.Abs( _enemy.CachedTransform.position.x ) < _sideLimit;
    }

    public bool CanSplashScreen()
    {
        if ( _enemy.WavePath != null && _enemy.WavePath.HasLeftPath )
        {
            return false;
        }

        if ( _overlapSplashScreen )
        {
            return true;
        }

        Vector3 currentPosition = _enemy.CachedTransform.position;

        // Blocks the splash if any other enemy with an active splash behavior lies within the
        // limit on both x and y. The instance ID comparison skips this enemy itself.
        foreach ( Enemy enemy in GameManager.Instance.ActiveEnemies )
        {
            if ( enemy.gameObject.GetInstanceID() == _enemy.gameObject.GetInstanceID() ||
                !enemy.BehaviorsData.Behaviors.ContainsKey( EENEMY_BEHAVIOR.SPLASH_SCREEN ) ) continue;

            Vector3 enemyPosition = enemy.CachedTransform.position;

            if ( enemy.BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPLASH_SCREEN].IsActive &&
                Mathf.Abs( currentPosition.x - enemyPosition.x ) < _NEARBY_SPLASH_SCREEN_ENEMY_LIMIT &&
                Mathf.Abs( currentPosition.y - enemyPosition.y ) < _NEARBY_SPLASH_SCREEN_ENEMY_LIMIT )
            {
                return false;
            }
        }

        return true;
    }

    public override bool CheckBehavior( Waypoint currentWaypoint )
    {
        if ( !currentWaypoint.doSplashScreen || currentWaypoint.splashScreenElementIds == null ) return false;

        for ( int i = 0; i < currentWaypoint.splashScreenElementIds.Count; i++ )
        {
            int pieceId = currentWaypoint.splashScreenElementIds[i];

            // The loop stops at the first ID above this enemy's ElementId, so it treats the list
            // as ascending. A matching ID then rolls the waypoint's 1-100 chance before the area
            // and crowding checks.
            if ( pieceId > _enemy.WavePath.ElementId ) break;

            if ( pieceId != _enemy.WavePath.ElementId ) continue;

            if ( Random.Range( 1, 101 ) <= currentWaypoint.chanceSplashScreen && InSplashScreenArea() && CanSplashScreen() ) return true;
        }

        return false;
    }

    private void SplashScreen()
    {
        _enemy.MissedEnemy = true;

        LevelManager manager = GameManager.Instance.GameMode == EGAME_MODE.LEVEL ? LevelManager.GetInstance() : null;

        System.Action splatCallback = null;
        // One splat is thrown per original life point, each with a further 0.5 passed to SplatTo:
        // 0, 0.5 and 1.0 for three lives. With no original life, no splat or sound is produced.
        for ( int i = 0; i < _enemy.OriginalLife; i++ )
        {
            EnemySplat splat = (EnemySplat)PoolManager.Instance.PullObject( EPOOL_TYPE.ENEMY_SPLAT );

            // Only the last splat gets the callback, because earlier iterations leave it null. It
            // plays the splash sound and, in a level with nothing left to spawn and this as the
            // only active enemy, clears the level.
            if ( i == _enemy.OriginalLife - 1 )
            {
                splatCallback += () => SmashTime_SoundManager.GetInstance().Play( ESOUND.FX_ENEMY_SPLASH, ESOUND_TYPE.FX );

                if ( manager != null && manager.EnemiesLeft == 0 && manager.ActiveEnemies.Count == 1 )
                {
                    splatCallback += () => manager.CurrentLevel.LevelClear();
                }
            }

            EnemyManager.Instance.SplatsBuffer.Add( splat );

            splat.SplatTo( _enemy.CachedTransform.position, SplatPosition(), 0.5f * i, splatCallback );
        }

        EnemyManager.Instance.EnemySplashed( _enemy );

        Stop();
    }

    private Vector3 SplatPosition()
    {
        float x;
        float y;

        // About 30% of splats land in the lower side bands (y -8 to -1.5, |x| 4 to 5.5). The rest
        // land anywhere in x -5.5 to 5.5 and y -1.5 to 8.
        if ( Random.Range( 0, 100 ) < 30 )
        {
            y = Random.Range( -8.0f, -1.5f );
            x = Random.Range( 0, 100 ) < 50 ? Random.Range( -5.5f, -4.0f ) : Random.Range( 4.0f, 5.5f );
        }
        else
        {
            y = Random.Range( -1.5f, 8.0f );
            x = Random.Range( -5.5f, 5.5f );
        }

        return new Vector3( x, y, Random.Range( -10.5f, -10.0f ) );
    }

    public override bool IsSmashPossible()
    {
        // The enemy can be smashed while the behavior is idle or still announcing.
        return !IsActive || _isAnnouncing;
    }

    public override bool IsEvolvingPossible()
    {
        return false;
    }
}

/*
 * Drives one ball through a round trip. Shoot takes the front smashed entry of an enemy, decides
 * whether this ball finishes it, pays a coin per captured eye and flies the ball, with a pooled
 * shadow, to the eye position. On arrival ReturnBall recolours the ball for the smashed type,
 * kills the enemy when flagged, pools the eyes and flies the ball to the cup, which takes it in
 * BallArrivedDorravia. Both flights go through MoveTo and MoveCoroutine, which share one stored
 * enumerator, so only one flight moves the ball at a time. Level and arena state events pause that
 * enumerator when play stops and continue it when play resumes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Ball : MonoBehaviour
{
    #region Consts

    private const string _BALL_DEFAULT_SPRITE = "Ball";
    private const string _BALL_BLUE_SPRITE = "Ball_Blue";
    private const string _BALL_GREEN_SPRITE = "Ball_Green";
    private const string _BALL_PURPLE_SPRITE = "Ball_Purple";
    private const string _BALL_RED_SPRITE = "Ball_Red";
    private const string _BALL_BLARGH_SPRITE = "Ball_Blargh";
    private const string _BALL_BLERGH_SPRITE = "Ball_Blergh";
    private const string _BALL_BLIRGH_SPRITE = "Ball_Blirgh";
    private const string _BALL_WORMINI_SPRITE = "Ball_Wormini";
    private const string _BALL_YELLOW_SPRITE = "Ball_Yellow";
    private const float _SHOOT_DURATION = 0.1f;
    /// <summary>
    /// Vertical gap between the ball and its shadow during a flight; the shadow sits this far below
    /// the ball.
    /// </summary>
    private const float _GET_EYE_SHADOW_Y_POS = 1.5f;

    #endregion

    #region Members

    public tk2dSprite sprite;
    public TrailRenderer trail;

    /// <summary>
    /// Scale the ball takes during the short delay before its return flight; the return's start
    /// callback sets it back to one.
    /// </summary>
    private readonly Vector3 _BALL_FULL_SIZE = new Vector3(1.5f, 1.5f, 1f);
    /// <summary>
    /// Every enemy type a ball can carry needs an entry here and in the trail table, since
    /// ReturnBall indexes both and a missing key throws.
    /// </summary>
    private readonly Dictionary<EENEMY_TYPE, string> _ENEMY_TYPE_BALL_SPRITE = new Dictionary<EENEMY_TYPE, string>
    {
        { EENEMY_TYPE.PURPLE, _BALL_PURPLE_SPRITE },
        { EENEMY_TYPE.BLUE, _BALL_BLUE_SPRITE },
        { EENEMY_TYPE.GREEN, _BALL_GREEN_SPRITE },
        { EENEMY_TYPE.RED, _BALL_RED_SPRITE },
        { EENEMY_TYPE.BOUNCINI, _BALL_PURPLE_SPRITE },
        { EENEMY_TYPE.GOLDEN_BOUNCINI, _BALL_YELLOW_SPRITE },                                                  
        { EENEMY_TYPE.BLARGH, _BALL_BLARGH_SPRITE },                                                      
        { EENEMY_TYPE.BLERGH, _BALL_BLERGH_SPRITE },                                                      
        { EENEMY_TYPE.BLIRGH, _BALL_BLIRGH_SPRITE }
    };
    private readonly Dictionary<EENEMY_TYPE, Color> _ENEMY_TYPE_TRAIL_COLOR = new Dictionary<EENEMY_TYPE, Color>
    {
        { EENEMY_TYPE.PURPLE, new Color(1f, 0.2f, 1f) },
        { EENEMY_TYPE.BLUE, new Color(0f, 0.3f, 1f) },
        { EENEMY_TYPE.GREEN, new Color(0f, 1f, 0f) },
        { EENEMY_TYPE.RED, new Color(1f, 0f, 0f) },
        { EENEMY_TYPE.BOUNCINI, new Color(1f, 0.2f, 1f) },
        { EENEMY_TYPE.GOLDEN_BOUNCINI, new Color(255f / 255f, 220f / 255f, 38f / 255f) },                                                  
        { EENEMY_TYPE.BLARGH, new Color(224f / 255f, 82f / 255f, 24f / 255f) },                                                      
        { EENEMY_TYPE.BLERGH, new Color(255f / 255f, 238f / 255f, 58f / 255f) },                                                      
        { EENEMY_TYPE.BLIRGH, new Color(197f / 255f, 208f / 255f, 235f / 255f) }
    };

    /// <summary>
    /// Set by Shoot and read again by ReturnBall, so a ball carries one smashed enemy through its
    /// whole round trip.
    /// </summary>
    private SmashedEnemyData _smashed;
    /// <summary>
    /// These hold the same list objects as the smashed entry, so clearing them in ReturnBall
    /// empties that entry's lists too.
    /// </summary>
    private List<GameObject> _capturedEyes;
    private List<GameObject> _capturedEyeShadows;
    private EENEMY_TYPE _smashedEnemy;
    /// <summary>
    /// The single flight enumerator, kept so MoveTo can replace it, Reset can stop it and the state
    /// handlers can pause and continue it.
    /// </summary>
    private IEnumerator _coroutine;

    private Transform _cachedTransform;
    private Transform _shadowCachedTransform;

    #endregion

    #region Properties

    public bool IsActivating { get; set; }
    public GameObject Shadow { get; private set; }

    #endregion

    #region Methods

    private void Awake()
    {
        _cachedTransform = transform;
    }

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

    /// <summary>
    /// Drops the shadow reference, stops any flight, and restores the default sprite, white trail
    /// and base sorting order.
    /// </summary>
    public void Reset()
    {
        Shadow = null;
        _shadowCachedTransform = null;

        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        sprite.SetSprite(_BALL_DEFAULT_SPRITE);
        trail.material.color = Color.white;
        trail.sortingOrder = 0;

        IsActivating = false;
    }

    /// <summary>
    /// Creates a ball from the prefab held by GameAssets, at unit scale.
    /// </summary>
    public static Ball GetNewInstance()
    {
        var ball = (Ball)Instantiate(GameManager.Instance.GameAssets.ball);
        ball.transform.localScale = Vector3.one;
        return ball;
    }

    public void FillRandom()
    {
        // The int overload of Random.Range excludes its upper bound, so the index runs from 0 to
        // two below the number of enum values. It is cast straight to EENEMY_TYPE and used for
        // both the sprite and the trail colour.
        var randomEnumSelect = UnityEngine.Random.Range(0, Enum.GetValues(typeof(EENEMY_TYPE)).Length - 1);
        sprite.SetSprite(_ENEMY_TYPE_BALL_SPRITE[(EENEMY_TYPE)randomEnumSelect]);
        trail.material.color = _ENEMY_TYPE_TRAIL_COLOR[(EENEMY_TYPE)randomEnumSelect];
        // Puts the trail above 0 and the sprite above the trail; Shoot sets both back to 0 when
        // the ball is fired.
        trail.sortingOrder = 1;
        sprite.SortingOrder = 2;
    }

    public void Shoot(SmashedEnemyData shootInfo)
    {
        var destination = shootInfo.EyePosition;
        destination.z = -8f;

        _smashed = shootInfo;
        // SmashedList works as a queue: each shot takes the front entry and removes it below, so
        // several balls can each collect one entry of the same enemy.
        _capturedEyes = _smashed.Enemy.SmashedList[0].InsideEyes;
        _capturedEyeShadows = _smashed.Enemy.SmashedList[0].InsideEyeShadows;
        _smashedEnemy = _smashed.Enemy.SmashedList[0].SmashedEnemy;

        trail.material.color = Color.white;
        trail.sortingOrder = 0;
        sprite.SortingOrder = 0;

        // Counts this ball until ReturnBall decrements it on arrival.
        _smashed.Enemy.BallsComing++;
        _smashed.Enemy.SmashedList.RemoveAt(0);

        // A normal enemy dies with the ball that empties its queue. With two entries, the first
        // shot leaves one (no kill) and the second leaves none (kill). A boss also needs RealLife
        // of 1 or less and IsDead.
        _smashed.KillEnemy = _smashed.Enemy.IsNormalEnemy ?
            _smashed.Enemy.SmashedList.Count == 0 :
            _smashed.Enemy.RealLife <= 1 &&
                _smashed.Enemy.SmashedList.Count == 0 && ((BossEnemy)_smashed.Enemy).IsDead;

        // The fired ball is no longer the current one, and a replacement is spawned straight away.
        GameManager.Instance.GameAssets.CurrentBall = null;
        GameManager.Instance.GameAssets.SpawnBall();

        // Registers the ball so the cup refuses to hide while it is in flight.
        Dorravia.Instance.IncomingBall(this);
        // The shadow must be set before MoveTo, since MoveCoroutine moves it every frame.
        Shadow = (GameObject)PoolManager.Instance.PullObject(EPOOL_TYPE.SHADOW);
        _shadowCachedTransform = Shadow.transform;
        _shadowCachedTransform.position = GameManager.Instance.Hero.FloatingBallShadowPosition;
        _shadowCachedTransform.localScale = GameAssets.BALL_SHADOW_SIZE;
        MoveTo(true, destination, 0.05f, _SHOOT_DURATION, null, ReturnBall);

        if (_smashed.Enemy.KillGivesGoins())
        {
            // One coin per captured eye, so three eyes add 3.
            GameManager.Instance.CoinsCounter += _capturedEyes.Count * 1;
        }
    }

    /// <summary>
    /// Stops any flight already running before starting the new one, so two coroutines never write
    /// the ball's position at once.
    /// </summary>
    public void MoveTo(bool isShooting, Vector3 position, float delay, float time, Action startCallback = null,
        Action endCallback = null)
    {
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        _coroutine = MoveCoroutine(isShooting, position, delay, time, startCallback, endCallback);
        StartCoroutine(_coroutine);
    }

    /// <summary>
    /// End callback of the outbound flight; it runs once the ball has reached the eye position.
    /// </summary>
    private void ReturnBall()
    {
        _smashed.Enemy.BallsComing--;
        trail.material.color = _ENEMY_TYPE_TRAIL_COLOR[_smashedEnemy];
        EnemyManager.Instance.UpdateKillsData(_smashed.Enemy, _smashedEnemy);
        sprite.SetSprite(_ENEMY_TYPE_BALL_SPRITE[_smashedEnemy]);

        if (_smashed.KillEnemy)
        {
            // The kill is skipped when the enemy is already gone or inactive.
            if (_smashed.Enemy != null && _smashed.Enemy.gameObject.activeInHierarchy)
            {
                EnemyManager.Instance.EnemyDied(_smashed.Enemy, false, true);
            }
        }

        if (_smashed.NextEnemy != null)
        {
            _smashed.NextEnemy.ShowEyes();
        }

        var ballDestiny = Dorravia.Instance.CachedTransform.position;
        ballDestiny.z += 1f;

        // Eyes and shadows are walked by the same index, so the shadow list must be at least as
        // long as the eye list.
        for (var i = 0; i < _capturedEyes.Count; i++)
        {
            PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY_EYE, _capturedEyes[i]);                                                
            PoolManager.Instance.PushObject(EPOOL_TYPE.SHADOW, _capturedEyeShadows[i]);                
        }

        _capturedEyes.Clear();
        _capturedEyeShadows.Clear();

        // The ball stays enlarged during the 0.05 s delay; the start callback restores unit scale
        // when the flight actually begins.
        _cachedTransform.localScale = _BALL_FULL_SIZE;
        MoveTo(false, ballDestiny, 0.05f, _SHOOT_DURATION,
            () =>
            {
                _cachedTransform.localScale = Vector3.one;
            },
            () =>
            {
                BallArrivedDorravia(_ENEMY_TYPE_TRAIL_COLOR[_smashedEnemy]);
            });

        // The cup dips as soon as the return starts, before the ball arrives.
        Dorravia.Instance.GoDown();
    }

    private void BallArrivedDorravia(Color ballColor)
    {
        Dorravia.Instance.ReceivedBall(this, ballColor);
    }

    private IEnumerator MoveCoroutine(bool isShooting, Vector3 position, float delay, float totalTime, Action startCallback,
        Action endCallback)
    {
        // Start positions are read when the enumerator first runs, so the flight begins wherever
        // the ball is at that moment.
        var startBallPos = _cachedTransform.position;
        var finalBallPos = position;

        // Outbound, the shadow starts under the hero's floating ball; on the return it starts 1.5
        // below the ball at shadow depth.
        var startShadowPos = isShooting
            ? (Vector3)GameManager.Instance.Hero.FloatingBallShadowPosition
            : new Vector3(startBallPos.x, startBallPos.y - _GET_EYE_SHADOW_Y_POS, GameAssets.BALL_SHADOW_Z_DEPTH);
        var finalShadowPos = new Vector3(finalBallPos.x, finalBallPos.y - _GET_EYE_SHADOW_Y_POS,
            GameAssets.BALL_SHADOW_Z_DEPTH);

        var time = 0f;
        // Stops any iTween on the ball so it does not fight the coroutine over the position.
        iTween.Stop(gameObject);
        yield return new WaitForSeconds(delay);
        if (startCallback != null)
        {
            startCallback();
        }

        while (time < totalTime)
        {
            yield return null;
            time += Time.deltaTime;
            // time / totalTime can pass 1 on the last frame, and Vector3.Lerp clamps it. With 0.1
            // s and frames of about 0.016 s, the flight takes about seven frames.
            _cachedTransform.position = Vector3.Lerp(startBallPos, finalBallPos, time / totalTime);
            _shadowCachedTransform.position = Vector3.Lerp(startShadowPos, finalShadowPos, time / totalTime);
        }

        // Snaps exactly to the target before the end callback, which may start the next flight or
        // hand the ball to the cup.
        _cachedTransform.position = finalBallPos;
        _shadowCachedTransform.position = finalShadowPos;
        if (endCallback != null)
        {
            endCallback();
        }
    }

    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        // Starting the stored enumerator again continues it from its last yield, so a paused
        // flight picks up where it stopped.
        if (newState == ELEVEL_STATE.PLAYING && _coroutine != null)
        {
            StartCoroutine(_coroutine);
        }
        else if (previousState == ELEVEL_STATE.PLAYING && _coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
    }

    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
    {
        // Same pause and continue rule as LevelStateChanged, driven by arena states.
        if (newState == EARENA_STATE.PLAYING && _coroutine != null)
        {
            StartCoroutine(_coroutine);
        }
        else if (previousState == EARENA_STATE.PLAYING && _coroutine != null)
        {
            StopCoroutine(_coroutine);
        }
    }

    #endregion
}

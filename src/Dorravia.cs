/*
 * Runs the cup that catches returning balls. Balls register through IncomingBall while in flight,
 * and GoDown plays the dip. ReceivedBall removes the ball, pools it with its shadow, starts a
 * short light glow in the ball's colour and restarts a delayed check that stands the cup back up
 * and may hide it. Update steps the glow up to 0.6 alpha and back to zero, and the stand-up clip's
 * completion returns the cup to its bobbing idle. Level and arena events pause and resume the
 * animator and tweens, clear pending balls on START and show or hide the cup; hiding is refused
 * while any ball is still coming.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dorravia : MonoBehaviour
{
    #region Types

    /// <summary>
    /// Picks which clip PlayAnimation starts; only stand-up has a completion callback.
    /// </summary>
    private enum EBICA_ANIMS
    {
        IDLE = 0,
        GO_DOWN = 1,
        STAND_UP = 2
    }

    #endregion

    #region Consts

    private const float _STAND_UP_DELAY = 0.5f;

    /// <summary>
    /// Lerped alphas are compared within this margin rather than exactly.
    /// </summary>
    private const double _ALPHA_TOLERANCE = 0.02f;
    private const float _INVISIBLE_ALPHA = 0f;
    private const float _VISIBLE_ALPHA = 0.6f;
    private const float _LIGHT_FADE_DURATION = 0.1f;

    private const string _IDLE_ANIMATION = "Idle";
    private const string _GO_DOWN = "Go Down";
    private const string _STAND_UP = "Stand Up";

    #endregion

    #region Members

    public GameObject cupRing;
    public GameObject dorraviaShadow;
    public tk2dSprite cupLight;

    private tk2dSpriteAnimator _animator;
    /// <summary>
    /// The pending hide check started by ReceivedBall; GoDownAnimation and ResetData stop it.
    /// </summary>
    private IEnumerator _coroutine;
    private string _currentAnimation;

    private Renderer _dorraviaRenderer;
    private Renderer _cupRingRenderer;
    private Renderer _shadowRenderer;

    /// <summary>
    /// Glow state read by Update: the elapsed time of the current leg, its start and end alpha, and
    /// whether a fade is running.
    /// </summary>
    private float _currentFadeTime;
    private float _startAlpha;
    private float _finalAlpha;
    private bool _isFading;

    /// <summary>
    /// Balls in flight toward the cup; while this list is non-empty the cup will not hide and is
    /// not idle.
    /// </summary>
    private List<Ball> _incomingBalls;

    /// <summary>
    /// Local x recorded in Awake and restored whenever the cup is shown.
    /// </summary>
    private float _originalX;

    /// <summary>
    /// Last requested visibility; a delayed hide only applies if no show came after it.
    /// </summary>
    private bool _wantsVisible;

    private AnimatedUI _animUi;

    private static Dorravia _instance;

    #endregion

    #region Properties

    public Transform CachedTransform { get; set; }

    public static Dorravia Instance
    {
        get
        {
            // Finds the scene's cup on first use and caches it; OnDestroy clears the cache so a
            // later lookup searches again.
            _instance = _instance == null ? FindObjectOfType(typeof(Dorravia)) as Dorravia : _instance;
            return _instance;
        }
    }

    #endregion

    #region Methods

    private void Awake()
    {
        CachedTransform = transform;
        _animator = GetComponent<tk2dSpriteAnimator>();
        _dorraviaRenderer = GetComponent<Renderer>();
        _cupRingRenderer = cupRing.GetComponent<Renderer>();
        _shadowRenderer = dorraviaShadow.GetComponent<Renderer>();
        _originalX = transform.localPosition.x;
        _animUi = GetComponent<AnimatedUI>();
        _incomingBalls = new List<Ball>();

        // The light starts fully transparent and only shows during a glow.
        cupLight.color = new Color(cupLight.color.r, cupLight.color.g, cupLight.color.b, 0f);

        PlayAnimation(EBICA_ANIMS.IDLE);
    }

    private void OnEnable()
    {
        LevelManager.EventNewLevelState += LevelStateChanged;
        ArenaManager.EventNewArenaState += ArenaStateChanged;

        // Awake already plays idle, so this only restarts idle when the cup is re-enabled in
        // another state.
        if (_currentAnimation != _IDLE_ANIMATION)
        {
            IdleAnimation();
        }
    }

    private void OnDisable()
    {
        LevelManager.EventNewLevelState -= LevelStateChanged;
        ArenaManager.EventNewArenaState -= ArenaStateChanged;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    private void Update()
    {
        if (!_isFading)
        {
            return;
        }

        // Time is clamped to the leg length so t reaches exactly 1 and the alpha lands on its
        // target, which lets the tolerance check below pass.
        _currentFadeTime += Time.deltaTime;
        if (_currentFadeTime > _LIGHT_FADE_DURATION)
        {
            _currentFadeTime = _LIGHT_FADE_DURATION;
        }

        var t = _currentFadeTime / _LIGHT_FADE_DURATION;
        var alpha = Mathf.Lerp(_startAlpha, _finalAlpha, t);
        cupLight.color = new Color(cupLight.color.r, cupLight.color.g, cupLight.color.b, alpha);

        // The fade has two legs. When the rise to 0.6 ends, the fade restarts from 0.6 down to 0,
        // so with 0.1 s per leg the glow lasts about 0.2 s. Reaching 0 ends the fade.
        if (Mathf.Abs(cupLight.color.a - _finalAlpha) < _ALPHA_TOLERANCE)
        {
            if (Mathf.Abs(_finalAlpha - _VISIBLE_ALPHA) < _ALPHA_TOLERANCE)
            {
                _currentFadeTime = 0f;
                _startAlpha = _VISIBLE_ALPHA;
                _finalAlpha = _INVISIBLE_ALPHA;
            }
            else if (Mathf.Abs(_finalAlpha) < _ALPHA_TOLERANCE)
            {
                _isFading = false;
            }
        }
    }

    /// <summary>
    /// Pools every ball still in flight along with its shadow and stops any pending hide check, so
    /// a new level or arena starts with an empty cup.
    /// </summary>
    private void ResetData()
    {
        for (var i = 0; i < _incomingBalls.Count; i++)
        {
            PoolManager.Instance.PushObject(EPOOL_TYPE.SHADOW, _incomingBalls[i].Shadow);
            PoolManager.Instance.PushObject(EPOOL_TYPE.BALL, _incomingBalls[i]);
        }
        _incomingBalls.Clear();

        // A cup left down or mid stand-up goes back to idle.
        if (_currentAnimation != _IDLE_ANIMATION)
        {
            PlayAnimation(EBICA_ANIMS.IDLE);
        }

        if (_coroutine == null)
        {
            return;
        }

        StopCoroutine(_coroutine);
        _coroutine = null;
    }

    public bool IsDorraviaIdle()
    {
        // Idle only when nothing is in flight and the idle clip is playing.
        return _incomingBalls.Count == 0 && _currentAnimation == _IDLE_ANIMATION;
    }

    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        // Leaving play freezes the animator and both idle tweens; entering play resumes them.
        if (previousState == ELEVEL_STATE.PLAYING)
        {
            _animator.Pause();
            iTween.Pause(gameObject);
            iTween.Pause(dorraviaShadow.gameObject);
        }

        switch (newState)
        {
            case ELEVEL_STATE.START:
                ResetData();
                break;

            case ELEVEL_STATE.COUNTDOWN:
                ToggleVisiblity(true);
                break;

            case ELEVEL_STATE.PLAYING:
                _animator.Resume();
                iTween.Resume(gameObject);
                iTween.Resume(dorraviaShadow.gameObject);
                ToggleVisiblity(true);
                break;

            // These states hide the cup, but ToggleVisiblity ignores the request while balls are
            // still coming.
            case ELEVEL_STATE.PAUSE:
            case ELEVEL_STATE.SUCCESS:
            case ELEVEL_STATE.HERO_CAUGHT:
            case ELEVEL_STATE.MISSION_FAIL:
            case ELEVEL_STATE.GAME_OVER:
                ToggleVisiblity(false);
                break;
        }
    }

    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
    {
        if (previousState == EARENA_STATE.PLAYING)
        {
            _animator.Pause();
            iTween.Pause(gameObject);
            iTween.Pause(dorraviaShadow.gameObject);
        }

        switch (newState)
        {
            case EARENA_STATE.START:
                ResetData();
                break;

            case EARENA_STATE.COUNTDOWN:
                ToggleVisiblity(true);
                break;

            case EARENA_STATE.PLAYING:
                _animator.Resume();
                iTween.Resume(gameObject);
                iTween.Resume(dorraviaShadow.gameObject);
                ToggleVisiblity(true);
                break;

            // In arena mode only pause hides the cup.
            case EARENA_STATE.PAUSE:
                ToggleVisiblity(false);
                break;
        }
    }

    public void IncomingBall(Ball ball)
    {
        _incomingBalls.Add(ball);
    }

    /// <summary>
    /// Called when a returning ball reaches the cup; the ball and its shadow go back to the pool
    /// here.
    /// </summary>
    public void ReceivedBall(Ball ball, Color ballColor)
    {
        _incomingBalls.Remove(ball);

        _isFading = true;
        _currentFadeTime = 0f;
        // Starts the rising leg of the glow, which Update then runs.
        _startAlpha = _INVISIBLE_ALPHA;
        _finalAlpha = _VISIBLE_ALPHA;

        // The light takes the ball's colour but stays transparent until Update raises its alpha.
        cupLight.color = new Color(ballColor.r, ballColor.g, ballColor.b, 0f);

        // Each arrival restarts the 0.5 s wait, so the cup stands up 0.5 s after the last ball.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        _coroutine = CheckHideComplete();
        // StartCoroutine cannot run on an inactive object, so in that case the enumerator is
        // stored but not started.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(_coroutine);
        }

        PoolManager.Instance.PushObject(EPOOL_TYPE.SHADOW, ball.Shadow);
        PoolManager.Instance.PushObject(EPOOL_TYPE.BALL, ball);
    }

    public void GoDown()
    {
        // Several returning balls call this; the guard keeps the dip from restarting.
        if (_currentAnimation == _GO_DOWN)
        {
            return;
        }

        PlayAnimation(EBICA_ANIMS.GO_DOWN);
    }

    public void ToggleVisiblity(bool isVisible)
    {
        // Hide requests are ignored while any ball is in flight.
        if (!isVisible && _incomingBalls.Count > 0)
        {
            return;
        }

        _wantsVisible = isVisible;

        if (isVisible)
        {
            CachedTransform.localPosition = new Vector3(_originalX, CachedTransform.localPosition.y,
                CachedTransform.localPosition.z);
            _dorraviaRenderer.enabled = isVisible;
            _cupRingRenderer.enabled = isVisible;
            _shadowRenderer.enabled = isVisible;
        }
        else
        {
            // The exit animation plays first, and the renderers turn off 0.4 s later so the cup
            // stays visible meanwhile.
            _animUi.AnimatedUIExit(true);
            SystemManager.Instance.TimeExecution(0.4f, () =>
            {
                if (_wantsVisible)
                {
                    return;
                }

                _dorraviaRenderer.enabled = isVisible;
                _cupRingRenderer.enabled = isVisible;
                _shadowRenderer.enabled = isVisible;
            });
        }
    }

    public void PauseGame()
    {
        GameManager.Instance.Pause();
    }

    private void PlayAnimation(EBICA_ANIMS anim)
    {
        // Clears any completion callback so only the stand-up clip hands over to idle.
        _animator.AnimationCompleted = null;

        switch (anim)
        {
            case EBICA_ANIMS.IDLE:
                IdleAnimation();
                break;

            case EBICA_ANIMS.GO_DOWN:
                GoDownAnimation();
                break;

            case EBICA_ANIMS.STAND_UP:
                StandUpAnimation();
                break;
        }
    }

    private void IdleAnimation()
    {
        _animator.Play(_IDLE_ANIMATION);
        _currentAnimation = _IDLE_ANIMATION;
        // Bobs 0.2 up and back every 0.4 s while the shadow scales toward 0.3 in step.
        iTween.MoveBy(gameObject, iTween.Hash("y", 0.2f, "time", 0.4f,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.easeInOutQuad));
        iTween.ScaleTo(dorraviaShadow.gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.4f,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.easeInOutQuad));
    }

    private void GoDownAnimation()
    {
        // A ball on its way cancels the pending stand-up, so the cup stays down.
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        _animator.Play(_GO_DOWN);
        _currentAnimation = _GO_DOWN;
    }

    private IEnumerator CheckHideComplete()
    {
        // If another ball is in flight after the wait, the cup stays down; that ball's arrival
        // starts a new check.
        yield return new WaitForSeconds(_STAND_UP_DELAY);
        if (_incomingBalls.Count > 0)
        {
            yield break;
        }

        // In level mode the cup hides once play has stopped; it still stands up either way.
        if (_incomingBalls.Count == 0 &&
            GameManager.Instance.GameMode == EGAME_MODE.LEVEL && !LevelManager.GetInstance().IsPlaying())
        {
            ToggleVisiblity(false);
        }

        PlayAnimation(EBICA_ANIMS.STAND_UP);
    }

    private void StandUpAnimation()
    {
        // The callback is set before Play so the clip's end is caught, and it returns the cup to
        // idle.
        _animator.AnimationCompleted = StandUpCompleted;
        _animator.Play(_STAND_UP);
        _currentAnimation = _STAND_UP;
    }

    private void StandUpCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip)
    {
        PlayAnimation(EBICA_ANIMS.IDLE);
    }

    #endregion
}

/*
 * Drives the first-level boss on the level map. On MoveBoss it reads the player's highest level
 * and does one of two things. At a hide level it parks the boss, visible and still. One level past
 * 33 or 40, it queues waypoints over the next stretch of levels and starts walking. Appear and
 * Disappear fade the sprite through ToggleVisibility, and Appear also jumps to the next waypoint
 * while moving. MoveComplete works through the queue and switches to the idle animation once it is
 * empty. Awake must run first, since it hands the settings to the base class and caches the
 * sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Логика для боса 1 левла на карте уровней
/// </summary>
public class BlirghMap : BossMap
{
    #region Константы

    protected const string _BOSS_ANIMATION_IDLE = "Blirgh Boss Idle";
    protected const string _BOSS_ANIMATION_WALK = "Blirgh Boss Walk";

    private const int _START_LEVEL = 33;

    private const float _INVISIBLE_ALPHA = 0.0f;
    private const float _VISIBLE_ALPHA = 1.0f;

    private const double _ALPHA_TOLERANCE = 0.02f;

    private const float _FADE_DURATION = 0.26f;

    #endregion

    #region Поля

    /// <summary>
    /// Offset added to a level marker's position to place the boss; its z also replaces the z of
    /// every walk waypoint.
    /// </summary>
    readonly protected Vector3 _BOSS_POS = new Vector3(0.15f, 1.9f, -0.6f);
    /// <summary>
    /// Levels where the boss stands; MoveBoss indexes these as [0], [1] and [2], so the list needs
    /// at least three entries in ascending order.
    /// </summary>
    readonly private List<int> _HIDE_LEVELS = new List<int>() { 33, 40, 45 };
    // координаты босса, когда он не находится на карте
    readonly protected Vector3 _OUTSIDE_LEVEL_POS = new Vector3(-1.0f, 0.0f, -0.3f);

    private tk2dSprite _enemySprite;

    /// <summary>
    /// Fade endpoints, rewritten at the start of every ToggleVisibility run.
    /// </summary>
    private float _startAlpha;
    private float _finalAlpha;

    #endregion

    #region Стандартные методы Unity

    private void Awake()
    {
        base.Awake();

        // Hands this boss's level settings to the BossMap fields so the base class works with
        // these values.
        StartLevel = _START_LEVEL;
        _hideLevels = _HIDE_LEVELS;
        _bossPosition = _BOSS_POS;

        // The sprite must sit on the same GameObject; MoveBoss and the fades read and write its
        // color.
        _enemySprite = GetComponent<tk2dSprite>();
    }

    #endregion

    #region Методы

    /// <summary>
    /// Расчитаем положение босса в зависимости от level'а
    /// </summary>
    public override void MoveBoss()
    {
        int tMaxLevel = PlayerData.MaxLevel;

        if (_HIDE_LEVELS.Contains(tMaxLevel)) // босса не должно быть
        {
            // Forces full opacity so a boss parked at a hide level shows even after an earlier
            // fade-out.
            _enemySprite.color = new Color(_enemySprite.color.r, _enemySprite.color.g, _enemySprite.color.b, _VISIBLE_ALPHA);

            _bossAnimation.Stop();

            // Levels is 0-based while level numbers start at 1, hence the minus one; at max level
            // 40 this reads Levels[39].
            transform.parent.position = MenuManager.Instance.mapMenu.Levels[tMaxLevel - 1].transform.position + _BOSS_POS;

            _bossAnimatedUI.AnimatedUIExit(invokeClicks: false);
        }
        else
        {
            // Only levels 34 and 41 start a walk; any other level outside the hide list leaves the
            // boss untouched.
            switch (tMaxLevel)
            {
                case 34:
                    // The walk starts from the previous hide level (33), and the loop below queues
                    // one waypoint per level from 34 through 40, seven in all.
                    _cachedTransform.parent.position = MenuManager.Instance.mapMenu.Levels[_HIDE_LEVELS[0] - 1].transform.position + _BOSS_POS;
                    
                    _levelPositions.Clear();

                    // идём до 40 уровня
                    for (int i = _HIDE_LEVELS[0] + 1; i <= _HIDE_LEVELS[1]; i++)
                    {
                        Vector3 tLevelPosition = MenuManager.Instance.mapMenu.Levels[i - 1].transform.position + _BOSS_POS;
                        tLevelPosition.z = _BOSS_POS.z;
                        _levelPositions.Add(tLevelPosition);
                    }
                    
                    // The destination, level 40, is recorded before the base MoveBoss runs.
                    _currentLevel = _HIDE_LEVELS[1];
                    _currentLevelPos = MenuManager.Instance.mapMenu.Levels[_currentLevel - 1].transform.position;
                    
                    MoveAnimation();
                    base.MoveBoss();

                    break;
                case 41:
                    _cachedTransform.parent.position = MenuManager.Instance.mapMenu.Levels[_HIDE_LEVELS[1] - 1].transform.position + _BOSS_POS;
                    
                    _levelPositions.Clear();

                    // Same pattern as case 34: start at level 40 and queue levels 41 through 45,
                    // five waypoints, ending at level 45.
                    for (int i = _HIDE_LEVELS[1] + 1; i <= _HIDE_LEVELS[2]; i++)
                    {
                        Vector3 tLevelPosition = MenuManager.Instance.mapMenu.Levels[i - 1].transform.position + _BOSS_POS;
                        tLevelPosition.z = _BOSS_POS.z;
                        _levelPositions.Add(tLevelPosition);
                    }
                    
                    _currentLevel = _HIDE_LEVELS[2];
                    _currentLevelPos = MenuManager.Instance.mapMenu.Levels[_currentLevel - 1].transform.position;
                    
                    MoveAnimation();
                    base.MoveBoss();

                    break;
            }
        }
    }

    /// <summary>
    /// Сделать боса видимым
    /// </summary>
    public void Appear()
    {
        if (_isMoving)
        {
            // While walking, each Appear jumps the parent to the next queued waypoint and consumes
            // it, so the queue shrinks by one per call.
            _cachedTransform.parent.gameObject.transform.position = _levelPositions[0];
            _levelPositions.RemoveAt(0);
        }

        StartCoroutine(ToggleVisibility(turnVisible: true));
    }

    /// <summary>
    /// Сделать босса невидимым
    /// </summary>
    public void Disappear()
    {
        StartCoroutine(ToggleVisibility(turnVisible: false));
    }

    /// <summary>
    /// Decides after each step whether to keep walking: with waypoints left it replays the walk
    /// animation, otherwise it idles.
    /// </summary>
    public void MoveComplete()
    {
        // если двигаться больше некуда, то переходим в состояние простоя
        if (_levelPositions.Count == 0)
        {
            IdleAnimation();
        }
        else // в противном случаем продолжаем движение
        {
            MoveAnimation();
        }
    }

    #endregion

    #region Поточные методы

    /// <summary>
    /// Делаем босса видимым/невидимым
    /// </summary>
    public IEnumerator ToggleVisibility(bool turnVisible)
    { 
        _startAlpha = (turnVisible) ? _INVISIBLE_ALPHA : _VISIBLE_ALPHA;
        _finalAlpha = (turnVisible) ? _VISIBLE_ALPHA : _INVISIBLE_ALPHA;

        float fadeTime = 0;

        // Mathf.Lerp clamps its fraction to 0..1, so a last frame that overshoots 0.26 s still
        // lands on the target; at about 60 fps the fade takes some 16 frames.
        while (fadeTime < _FADE_DURATION)
        {
            yield return null;
            fadeTime += Time.deltaTime;

            // For example, fadeTime 0.13 gives 0.5, and so an alpha of 0.5 in either direction.
            float lerpPercentage = fadeTime / _FADE_DURATION;

            float spriteAlpha = Mathf.Lerp(_startAlpha, _finalAlpha, lerpPercentage);
            _enemySprite.color = new Color(_enemySprite.color.r, _enemySprite.color.g,
                _enemySprite.color.b, spriteAlpha);

            // цвет примерно достиг конечного, выходим
            if (Mathf.Abs(_enemySprite.color.a - _finalAlpha) < _ALPHA_TOLERANCE)
            {
                yield break;
            }
        }
    }

    #endregion

    #region Анимации

    /// <summary>
    /// Включаем анимацию простоя
    /// </summary>
    protected override void IdleAnimation()
    {
        // Stopping first restarts the idle clip from its beginning before the base idle logic
        // runs.
        _bossAnimation.Stop();
        _bossAnimation.Play(_BOSS_ANIMATION_IDLE);

        base.IdleAnimation();
    }

    /// <summary>
    /// Включаем анимацию перемещения, когда создали новый тайл
    /// </summary>
    protected override void MoveAnimation()
    {
        // Base logic runs first, then the walk clip is played.
        base.MoveAnimation();

        _bossAnimation.Play(_BOSS_ANIMATION_WALK);
    }

    #endregion
}

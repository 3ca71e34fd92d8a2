/*
 * Places and moves a boss marker on the level map based on the player's highest reached level.
 * Awake gives the shared BossMap fields this boss's start level, its stop levels and a position
 * offset. MoveBoss then does one of two things. On a stop level it parks the boss there and plays
 * an exit on its UI. Just past a stop, it walks the boss along the level markers to the next stop,
 * and iTween calls IdleAnimation when the path ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlarghMap : BossMap
{
    protected const string _BOSS_ANIMATION_IDLE = "Blargh Boss Idle";
    protected const string _BOSS_ANIMATION_WALK = "Blargh Boss Walk";
    private const int _START_LEVEL = 3;
    private const float _SPEED = 3.0f;
    protected readonly Vector3 _BOSS_POS = new Vector3(0.15f, 1.9f, -1f);
    /// <summary>
    /// Levels where the boss stops. MoveBoss also reads these entries by index as the ends of each
    /// walk: elements 0 and 1 bound the first walk, elements 1 and 2 the second.
    /// </summary>
    private readonly List<int> _HIDE_LEVELS = new List<int>{ 5, 10, 15 };
    
    // Use this for initialization
    void Awake ()
    {
        // Calls the base Awake first, then fills the shared fields with this boss's start level,
        // stop levels and offset.
        base.Awake();
        StartLevel = _START_LEVEL;
        _hideLevels = _HIDE_LEVELS;
        _bossPosition = _BOSS_POS;
    }
    
    public override void MoveBoss()
    {
        int level = PlayerData.MaxLevel;
        MapMenu mapMenu = MenuManager.Instance.mapMenu;
        // Level numbers are 1-based while Levels is 0-based, hence level - 1. The boss sits on the
        // stop level's marker with the offset added.
        if (_hideLevels.Contains(level))
        {
            _cachedTransform.parent.position = mapMenu.Levels[level - 1].transform.position + _BOSS_POS;
            _bossAnimatedUI.AnimatedUIExit(false);
        }
        else
        {
            switch (level)
            {
                // Level 6 is the first level after stop 5. The boss starts at level 5, and its
                // path holds the offset markers of levels 5 through 10 inclusive, six points.
                case 6:
                    _cachedTransform.parent.position = mapMenu.Levels[_HIDE_LEVELS[0] - 1].transform.position + _BOSS_POS;
                    _cachedTransform.rotation = Quaternion.identity;
                    _levelPositions.Clear();
                    for (int i = _HIDE_LEVELS[0]; i <= _HIDE_LEVELS[1]; ++i)
                    {
                        _levelPositions.Add(mapMenu.Levels[i - 1].transform.position + _BOSS_POS);
                    }
                    // The walk's target becomes stop 10. Its raw marker position, without the
                    // offset, is kept in _currentLevelPos.
                    _currentLevel = _HIDE_LEVELS[1];
                    _currentLevelPos = mapMenu.Levels[_currentLevel - 1].transform.position;
                    _bossAnimation.Play(_BOSS_ANIMATION_WALK);
                    base.MoveBoss();
                    // iTween moves the parent at a constant 3 units per second, first moving onto
                    // the path, and calls IdleAnimation on this object when it reaches the end.
                    iTween.MoveTo(_cachedTransform.parent.gameObject, iTween.Hash("speed", _SPEED, "easetype", iTween.EaseType.linear, "path", _levelPositions.ToArray(), "movetopath", true, "oncomplete", "IdleAnimation", "oncompletetarget", gameObject));
                    break;
                // Same walk for level 11, from stop 10 through stop 15. Any other level that is
                // not a stop leaves the boss untouched.
                case 11:
                    _cachedTransform.parent.position = mapMenu.Levels[_HIDE_LEVELS[1] - 1].transform.position + _BOSS_POS;
                    _cachedTransform.rotation = Quaternion.identity;
                    _levelPositions.Clear();
                    for (int i = _HIDE_LEVELS[1]; i <= _HIDE_LEVELS[2]; ++i)
                    {
                        _levelPositions.Add(mapMenu.Levels[i - 1].transform.position + _BOSS_POS);
                    }
                    _currentLevel = _HIDE_LEVELS[2];
                    _currentLevelPos = mapMenu.Levels[_currentLevel - 1].transform.position;
                    _bossAnimation.Play(_BOSS_ANIMATION_WALK);
                    base.MoveBoss();
                    iTween.MoveTo(_cachedTransform.parent.gameObject, iTween.Hash("speed", _SPEED, "easetype", iTween.EaseType.linear, "path", _levelPositions.ToArray(), "movetopath", true, "oncomplete", "IdleAnimation", "oncompletetarget", gameObject));
                    break;
            }
        }
    }
    
    /// <summary>
    /// Stops the walk clip before starting the idle one, then lets the base do its part.
    /// </summary>
    protected override void IdleAnimation()
    {
        _bossAnimation.Stop();
        _bossAnimation.Play(_BOSS_ANIMATION_IDLE);
        base.IdleAnimation();
    }
    
    protected override void MoveAnimation()
    {
        base.MoveAnimation();
        _bossAnimation.Play(_BOSS_ANIMATION_WALK);
    }
}

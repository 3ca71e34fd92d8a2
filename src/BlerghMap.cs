/*
 * Places a jumping boss on the level map based on the player's highest reached level, with stops
 * at levels 20, 25 and 30. MoveBoss either parks the boss on a stop, or, one level past a stop,
 * queues the offset marker positions up to the next stop and starts the walk animation. Movement
 * then goes jump by jump: ReadyJump tweens the boss to the first queued point, and JumpComplete
 * drops that point. So each ReadyJump must be followed by a JumpComplete, and the boss turns idle
 * once the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlerghMap : BossMap
{
    protected const string _BOSS_ANIMATION_IDLE = "Blergh Boss Idle";
    protected const string _BOSS_ANIMATION_WALK = "Blergh Boss Walk";
    private const int _START_LEVEL = 20;
    protected readonly Vector3 _BOSS_POS = new Vector3(0.15f, 1.2f, -1f);
    private readonly List<int> _HIDE_LEVELS = new List<int> { 20, 25, 30 };
    
    // Use this for initialization
    void Awake ()
    {
        base.Awake();
        StartLevel = _START_LEVEL;
        _hideLevels = _HIDE_LEVELS;
        _bossPosition = _BOSS_POS;
    }
    
    public override void MoveBoss()
    {
        int level = PlayerData.MaxLevel;
        MapMenu mapMenu = MenuManager.Instance.mapMenu;
        if (_hideLevels.Contains(level))
        {
            // On a stop level the running clip is stopped before the boss is placed on that
            // level's marker and its UI exit plays.
            _bossAnimation.Stop();
            transform.parent.position = mapMenu.Levels[level - 1].transform.position + _BOSS_POS;
            _bossAnimatedUI.AnimatedUIExit(false);
        }
        else
        {
            switch (level)
            {
                // Level 21 queues the markers of levels 20 through 25, six points. The first point
                // is the start position itself, so the first jump leaves the boss in place.
                case 21:
                    _cachedTransform.parent.position = mapMenu.Levels[_HIDE_LEVELS[0] - 1].transform.position + _BOSS_POS;
                    _levelPositions.Clear();
                    for (int i = _HIDE_LEVELS[0]; i <= _HIDE_LEVELS[1]; ++i)
                    {
                        _levelPositions.Add(mapMenu.Levels[i - 1].transform.position + _BOSS_POS);
                    }
                    _currentLevel = _HIDE_LEVELS[1];
                    _currentLevelPos = mapMenu.Levels[_currentLevel - 1].transform.position;
                    // No path tween starts here. Only the walk animation begins, and movement is
                    // left to the ReadyJump calls.
                    MoveAnimation();
                    base.MoveBoss();
                    break;
                // Same setup for level 26, queueing levels 25 through 30. Other non-stop levels
                // change nothing.
                case 26:
                    _cachedTransform.parent.position = mapMenu.Levels[_HIDE_LEVELS[1] - 1].transform.position + _BOSS_POS;
                    _levelPositions.Clear();
                    for (int i = _HIDE_LEVELS[1]; i <= _HIDE_LEVELS[2]; ++i)
                    {
                        _levelPositions.Add(mapMenu.Levels[i - 1].transform.position + _BOSS_POS);
                    }
                    _currentLevel = _HIDE_LEVELS[2];
                    _currentLevelPos = mapMenu.Levels[_currentLevel - 1].transform.position;
                    MoveAnimation();
                    base.MoveBoss();
                    break;
            }
        }
    }
    
    public void ReadyJump()
    {
        // A quarter-second linear hop to the front of the queue. If the queue is empty, the index
        // throws.
        iTween.MoveTo(_cachedTransform.parent.gameObject,
                      iTween.Hash("position", _levelPositions[0],
                                  "time", 0.25f,
                                  "easetype", iTween.EaseType.linear));
    }

    public void JumpComplete()
    {
        // The reached point is removed here, not in ReadyJump, so the next ReadyJump aims at the
        // following level. RemoveAt throws if the queue is already empty.
        _levelPositions.RemoveAt(0);
        if (_levelPositions.Count == 0)
        {
            IdleAnimation();
        }
        else
        {
            MoveAnimation();
        }
    }
    
    protected override void IdleAnimation()
    {
        // Stops the walk clip before starting the idle one.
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

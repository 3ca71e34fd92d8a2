/*
 * Shared swipe detection for the platform input classes. Subclasses copy pointer positions into
 * the protected fields and call ProcessSwipe, which turns them into SwipeCommand calls on
 * InputManager. A drag is split into segments wherever its direction changes: each long enough
 * segment is reported while moving, and the displacement since the last split is reported on
 * release. The Escape key, which Android maps to its back button, becomes a back command.
 */
using UnityEngine;

public class InputBase
{
    /// <summary>
    /// Minimum screen-space length of a segment or release displacement for it to count as a swipe.
    /// </summary>
    public const float SWIPE_THRESHOLD = 50f; //pixel

    protected Vector2 _previousPos;
    protected Vector2 _currentPos;
    protected Vector2 _initPos;
    protected float _initTime;
    /// <summary>
    /// Direction of the current drag segment. It is NONE until the first step that has a direction.
    /// </summary>
    private EDIRECTION _previousDir;

    public InputBase()
    {
        _previousPos = Vector2.zero;
        _currentPos = Vector2.zero;
        _initPos = Vector2.zero;
        _initTime = Time.time;
        _previousDir = EDIRECTION.NONE;
    }

    public Vector2 PreviousPos
    {
        get
        {
            return _previousPos;
        }
    }

    public Vector2 CurrentPos
    {
        get
        {
            return _currentPos;
        }
    }

    public Vector2 InitPos
    {
        get
        {
            return _initPos;
        }
    }

    public float InitTime
    {
        get
        {
            return _initTime;
        }
    }

    public EDIRECTION PreviousDir
    {
        get
        {
            return _previousDir;
        }
    }

    public virtual void Reset()
    {
        _previousPos = Vector2.zero;
        _currentPos = Vector2.zero;
        _initPos = Vector2.zero;
        _initTime = Time.time;
        _previousDir = EDIRECTION.NONE;
    }

    public virtual void ProcessInput()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // Android Back Key
            InputManager.Instance.AndroidBackCommand();
    }

    /// <summary>
    /// Returns true when a swipe was reported.
    /// </summary>
    protected virtual bool ProcessSwipe(bool fingerUp)
    {
        bool swipeExcuted = false;

        if (fingerUp)
        {
            // On release, the whole displacement since _initPos counts. From (100,100) to
            // (160,110) the difference is (60,10), about 60.8 long, so it is reported as a RIGHT
            // swipe with onRelease true.
            Vector2 difference = _currentPos - _initPos;
            EDIRECTION dir = ProcessDirection(difference);

            _previousDir = EDIRECTION.NONE;

            if (difference.magnitude >= SWIPE_THRESHOLD)
            {
                InputManager.Instance.SwipeCommand(dir, _initPos, _currentPos, difference, Time.time - _initTime, true);
                swipeExcuted = true;
            }
        }
        else
        {
            // While moving, only the latest step's direction is compared with the segment's
            // direction. On a change, the segment from _initPos to _previousPos closes and is
            // reported if long enough, and a new segment starts at _previousPos with the current
            // time.
            Vector2 previousDiff = _previousPos - _initPos;
            Vector2 currentDiff = _currentPos - _previousPos;
            EDIRECTION dir = ProcessDirection(currentDiff);
            float deltaTime = Time.time - _initTime;
            Vector2 initPosTemp = _initPos;

            // Direction of _previousDir was EDIRECTION.NONE at the very first move.
            _previousDir = _previousDir == EDIRECTION.NONE ? dir : _previousDir;
            EDIRECTION previousDirTemp = _previousDir;

            // If not the same direction, swipe occur.
            if (previousDirTemp == dir)
                return swipeExcuted;

            _initPos = (_previousPos);
            _initTime = Time.time;
            _previousDir = dir;

            if (previousDiff.magnitude >= SWIPE_THRESHOLD)
            {
                InputManager.Instance.SwipeCommand(previousDirTemp, initPosTemp, _previousPos, previousDiff, deltaTime, false);
                swipeExcuted = true;
            }
        }

        return swipeExcuted;
    }

    /// <summary>
    /// Picks the dominant axis. A zero vector or equal components, such as (3,3), give NONE, and
    /// while dragging that also counts as a change of direction.
    /// </summary>
    private EDIRECTION ProcessDirection(Vector2 difference)
    {
        EDIRECTION dir = EDIRECTION.NONE;

        if (difference.x < 0 && Mathf.Abs(difference.x) > Mathf.Abs(difference.y))
            dir = EDIRECTION.LEFT;
        else if (difference.x > 0 && Mathf.Abs(difference.x) > Mathf.Abs(difference.y))
            dir = EDIRECTION.RIGHT;
        else if (difference.y < 0 && Mathf.Abs(difference.x) < Mathf.Abs(difference.y))
            dir = EDIRECTION.DOWN;
        else if (difference.y > 0 && Mathf.Abs(difference.x) < Mathf.Abs(difference.y))
            dir = EDIRECTION.UP;

        return dir;
    }
}

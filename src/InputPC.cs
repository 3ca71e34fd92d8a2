/*
 * Emulates touch input on desktop. Arrow keys send a complete one-unit swipe, and the left mouse
 * button acts as a single finger with the fixed ID 9999 that drives the inherited swipe detection.
 */
using UnityEngine;

public class InputPC : InputBase
{
    public InputPC() : base()
    {
    
    }

    public override void ProcessInput()
    {
        base.ProcessInput();

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Each key sends a unit-length distance with deltaTime 1, so the swipe's Speed is 1.
            // The else-if chain sends at most one key swipe per frame.
            InputManager.Instance.SwipeCommand(EDIRECTION.LEFT, Vector2.zero, new Vector2(-1, 0), new Vector2(-1, 0), 1, true);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            InputManager.Instance.SwipeCommand(EDIRECTION.RIGHT, Vector2.zero, new Vector2(1, 0), new Vector2(1, 0), 1, true);
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            InputManager.Instance.SwipeCommand(EDIRECTION.UP, Vector2.zero, new Vector2(0, 1), new Vector2(0, 1), 1, true);
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            InputManager.Instance.SwipeCommand(EDIRECTION.DOWN, Vector2.zero, new Vector2(0, -1), new Vector2(0, -1), 1, true);
        }

        // GetMouseButton is also true on the press frame, and the else-if chain makes the press
        // branch run alone then.
        if (Input.GetMouseButtonDown(0))
        {
            _currentPos = (Vector2)Input.mousePosition;
            _previousPos = (Vector2)Input.mousePosition;
            _initPos = _previousPos;
            _initTime = Time.time;

            InputManager.Instance.PressedCommand(9999, _initPos);
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _previousPos = _currentPos;
            _currentPos = (Vector2)Input.mousePosition;

            bool swiped = ProcessSwipe(true);

            InputManager.Instance.ReleasedCommand(9999, _previousPos, _currentPos, swiped);
            // Also restores the initial time and clears the segment direction for the next press.
            Reset();
        }
        else if (Input.GetMouseButton(0))
        {
            _previousPos = _currentPos;
            _currentPos = (Vector2)Input.mousePosition;

            if (_previousPos == _currentPos)
                return;

            InputManager.Instance.MoveCommand(9999, _previousPos, _currentPos);
            ProcessSwipe(false);
        }
    }
}

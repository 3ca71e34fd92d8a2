/*
 * Turns Unity touches into press, move and release commands for every finger, keyed by fingerId in
 * two dictionaries of previous and current positions. Only one finger at a time feeds the
 * inherited swipe fields and ProcessSwipe; it is stored in _swipeFingerID, with -1 meaning none.
 * Other fingers still get their own commands. A new finger takes over swipe tracking only when no
 * finger holds it or the holder has left the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputMobile : InputBase
{
    private Dictionary<int, Vector2> _previous;
    private Dictionary<int, Vector2> _currents;
    private int _swipeFingerID;

    public InputMobile() : base()
    {
        _previous = new Dictionary<int, Vector2>();
        _currents = new Dictionary<int, Vector2>();
        _swipeFingerID = -1;
    }

    public override void Reset()
    {
        base.Reset();

        _previous = new Dictionary<int, Vector2>();
        _currents = new Dictionary<int, Vector2>();
        _swipeFingerID = -1;
    }

    public override void ProcessInput()
    {
        base.ProcessInput();

        if (Input.touchCount == 0)
            return;

        Touch[] touches = Input.touches;
        for (int t = 0; t < touches.Length; t++)
        {
            Touch touch = touches[t];

            // Entries are created the first time a finger is seen and are kept afterwards.
            // Releases zero them instead of removing them.
            if (_previous.ContainsKey(touch.fingerId) == false)
                _previous.Add(touch.fingerId, Vector2.zero);

            if (_currents.ContainsKey(touch.fingerId) == false)
                _currents.Add(touch.fingerId, Vector2.zero);

            bool swiped = false;

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        _currents[touch.fingerId] = touch.position;
                        _previous[touch.fingerId] = touch.position;

                        InputManager.Instance.PressedCommand(touch.fingerId, _previous[touch.fingerId]);

                        // Checks whether the finger holding swipe tracking is still among the
                        // current touches.
                        bool swipeExist = false;
                        for (int i = 0; i < Input.touches.Length; i++)
                        {
                            if (Input.touches[i].fingerId != _swipeFingerID)
                                continue;

                            swipeExist = true;
                            break;
                        }

                        if (_swipeFingerID == -1 || swipeExist == false)
                        {
                            _initPos = _previous[touch.fingerId];
                            _previousPos = _previous[touch.fingerId];
                            _currentPos = _currents[touch.fingerId];
                            _initTime = Time.time;
                            _swipeFingerID = touch.fingerId;
                        }
                    }
                    break;

                case TouchPhase.Ended:
                    {
                        // Shifts the last known position into previous and stores the release
                        // position as current.
                        _previous[touch.fingerId] = _currents[touch.fingerId];
                        _currents[touch.fingerId] = touch.position;

                        if (touch.fingerId == _swipeFingerID)
                        {
                            _previousPos = _previous[touch.fingerId];
                            _currentPos = _currents[touch.fingerId];
                            _swipeFingerID = -1;
                            swiped = ProcessSwipe(true);
                            // base.Reset clears the inherited swipe fields but keeps the
                            // per-finger dictionaries, which this class's own Reset would replace.
                            base.Reset();
                        }

                        // Sent for every finger. swiped stays false for any finger other than the
                        // swipe finger.
                        InputManager.Instance.ReleasedCommand(touch.fingerId, _previous[touch.fingerId], _currents[touch.fingerId], swiped);

                        _previous[touch.fingerId] = Vector2.zero;
                        _currents[touch.fingerId] = Vector2.zero;
                    }
                    break;

                // A cancelled touch is handled exactly like a release, including swipe detection.
                case TouchPhase.Canceled:
                    {
                        _previous[touch.fingerId] = _currents[touch.fingerId];
                        _currents[touch.fingerId] = touch.position;

                        if (touch.fingerId == _swipeFingerID)
                        {
                            _previousPos = _previous[touch.fingerId];
                            _currentPos = _currents[touch.fingerId];
                            _swipeFingerID = -1;
                            swiped = ProcessSwipe(true);
                            base.Reset();
                        }

                        InputManager.Instance.ReleasedCommand(touch.fingerId, _previous[touch.fingerId], _currents[touch.fingerId], swiped);

                        _previous[touch.fingerId] = Vector2.zero;
                        _currents[touch.fingerId] = Vector2.zero;
                    }
                    break;

                case TouchPhase.Moved:
                    {
                        _previous[touch.fingerId] = _currents[touch.fingerId];
                        _currents[touch.fingerId] = touch.position;

                        // A Moved phase with no real change skips to the next touch, so no move
                        // command is sent.
                        if (_previous[touch.fingerId] == _currents[touch.fingerId])
                            continue;

                        if (touch.fingerId == _swipeFingerID)
                        {
                            _previousPos = _previous[touch.fingerId];
                            _currentPos = _currents[touch.fingerId];
                            // The result is unused here, since a mid-drag swipe only matters
                            // through its SwipeCommand.
                            ProcessSwipe(false);
                        }
                        InputManager.Instance.MoveCommand(touch.fingerId, _previous[touch.fingerId], _currents[touch.fingerId]);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}

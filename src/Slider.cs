/*
 * Drags, flings and auto-scrolls kineticObject between minLimit and maxLimit, driven by
 * InputManager move, swipe and release events that are only honoured after a subclass calls
 * StartProcessing. Dragging adds pointer deltas directly, while releasing or swiping ends the drag
 * and hands a target to MoveCoroutine, which eases kineticObject there frame by frame and clears
 * _coroutine when done. Update does per-frame work while a drag, an ease or a forced update is
 * active: it rescales items by distance from the world origin and, in pooled mode, rotates items
 * between the ends of indexes as the content moves. Item layout and limits come from
 * AlignSliderItems or GeneratePoolItems, both measured from the origins stored in Awake or
 * SetOriginalPositions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Slider : MonoBehaviour {

  /// <summary>
  /// Upper bound on swipe speed, and the divisor that maps speed onto a fling duration of 0 to 3
  /// seconds.
  /// </summary>
  private const float _SPEED_CAP = 100f;

  [Header("General settings")]
  public Transform kineticObject;
  public Vector2 minLimit;
  public Vector2 maxLimit;
  /// <summary>
  /// Extra room past maxLimit a drag may reach; a zero component means no hard stop on that side.
  /// </summary>
  public Vector2 extraMax;
  public Vector2 extraMin;
  /// <summary>
  /// Used twice: as the auto-scroll velocity per second when isAnimation is set, and as the rate
  /// that turns a distance into a duration for snap moves.
  /// </summary>
  public Vector2 speed = new Vector2(15, 15);
  /// <summary>
  /// Divides the capped swipe speed to give fling distance; speed 50 with the default 4 travels
  /// 12.5 units.
  /// </summary>
  public float desacelaration = 4f;

  public bool isKinematic = false;
  public bool isIndexed = false;
  public bool isAnimation = false;
  public bool isPooled = false;
  public bool animateCenter = false;
  public bool isVertical = false;
  public bool isHorizontal = false;
  public bool invertX = false;
  public bool invertY = false;

  /// <summary>
  /// Distance between neighbouring items; pooled mode divides by it, so it must be nonzero there.
  /// </summary>
  public float elemSpacing = 0;

  /// <summary>
  /// Items in display order; in pooled mode the first entry is the clone template and Update
  /// rotates entries between the ends.
  /// </summary>
  public List<GameObject> indexes;

  /// <summary>
  /// Caps generated pool items and the recycle loop in Update, and sets the scroll range in
  /// GeneratePoolItems.
  /// </summary>
  public int poolElemsCount;
  /// <summary>
  /// Number of slots a recycled item jumps when moved from one end of the pool to the other.
  /// </summary>
  public int maxVisiblePoolElements;

  public bool isLoopable = false;
  public bool reverseDirection = false;
  public float borderSpacing = 0;

  [Header("Animation Settings")]
  public float centerScale = 1.05f;
  public float notCenterScale = 0.85f;
  /// <summary>
  /// Distance from the world origin along the slide axis over which items blend from centerScale to
  /// notCenterScale.
  /// </summary>
  public float scaleDistance = 1.5f;

  // private variables
  private bool _processing;
  /// <summary>
  /// Ease coroutine in flight, or null when idle; Update keeps its per-frame pass going while this
  /// is set.
  /// </summary>
  private IEnumerator _coroutine;
  private Vector3 _originalSliderPos;
  private Vector3 _originalElemPos;
  /// <summary>
  /// Set by SetOriginalPositions so Awake keeps those values instead of reading the transforms.
  /// </summary>
  private bool _originalPositionsSet;
  /// <summary>
  /// Requests one Update pass of centering and recycling even when idle; cleared at the end of that
  /// pass.
  /// </summary>
  private bool _forceUpdate;
  /// <summary>
  /// Unit layout axis: up or right, negated when reverseDirection is set.
  /// </summary>
  private Vector3 _sliderDirection;

  protected virtual void Awake() {
    _processing = false;

    if (indexes == null) {
      indexes = new List<GameObject>();
    }

    // Init center animation
    if(animateCenter) {
      for (int i = 0; i < indexes.Count; i++) {

        float pos = !isVertical ? indexes[i].transform.position.x : indexes[i].transform.position.y;
        if (pos < -scaleDistance || pos > scaleDistance) {
          indexes[i].transform.localScale = Vector3.one * notCenterScale;
        } else {
          // Linear blend from centerScale at distance 0 to notCenterScale at scaleDistance; with
          // the defaults, pos 0.75 gives (0.85 - 1.05) * 0.5 + 1.05 = 0.95.
          indexes[i].transform.localScale = Vector3.one * (((notCenterScale - centerScale) * (Mathf.Abs(pos) / scaleDistance)) + centerScale);
        }
      }
    }
    
    if(!_originalPositionsSet) {
      _originalSliderPos = kineticObject.localPosition;
      if (indexes.Count > 0 && indexes[0] != null) {
        _originalElemPos = indexes[0].transform.localPosition;
      }
    }

    _sliderDirection = isVertical ? Vector3.up : Vector3.right;

    if(reverseDirection) {
      _sliderDirection *= -1f;
    }

    // Pooled sliders are laid out by GeneratePoolItems instead, which AlignSliderItems refuses to
    // handle.
    if(!isPooled) {
      AlignSliderItems();
    }
  }

  protected virtual void Start() {
    
  }

  protected virtual void OnEnable() {
    InputManager.EventMove += HandleEventMove;
    InputManager.EventSwipe += HandleEventSwipe;
    InputManager.EventRelease += HandleEventRelease;
  }

  protected virtual void OnDisable() {
    InputManager.EventMove -= HandleEventMove;
    InputManager.EventSwipe -= HandleEventSwipe;
    InputManager.EventRelease -= HandleEventRelease;
  }
  
  protected virtual void Update() {
    // Centering and recycling run only while dragging, easing, after ForceUpdate, or every frame
    // for auto-scrolling pooled sliders.
    if(_processing || _coroutine != null || _forceUpdate || (isAnimation && isPooled)) {

      if(animateCenter) {
        CenterAnimation();
      }

      if(isPooled) {
        bool isInfinity = false;
        bool isSupInfinity = false;
        int count = 0;
        // Each pass moves at most one item, so a jump across several slots repeats the loop; more
        // than poolElemsCount passes is logged and stopped.
        do {

          // Requires at least one entry in indexes.
          GameObject last = indexes[0];
          GameObject first = indexes[indexes.Count - 1];

          float movementPosition = isVertical ? kineticObject.localPosition.y : kineticObject.localPosition.x;
          float originalSliderPosition = isVertical ? _originalSliderPos.y : _originalSliderPos.x;
          float lastPosition = isVertical ? last.transform.localPosition.y : last.transform.localPosition.x;
          float firstPosition = isVertical ? first.transform.localPosition.y : first.transform.localPosition.x;
          float originalElemPosition = isVertical ? _originalElemPos.y : _originalElemPos.x;
          float clampLimitPosition = isVertical ? reverseDirection ? -maxLimit.y : minLimit.y : reverseDirection ? -maxLimit.x : minLimit.x;
          // How many spacings the content has moved back from its origin: spacing 2 and a slider
          // moved from 0 to -5 give 2.5.
          float posNegUnit = ((movementPosition - originalSliderPosition) / elemSpacing) * -1;
          // Slot number of indexes[0] from the element origin: an item at 4 with origin 0, spacing
          // 2 and no border spacing is slot 2.
          int lastIndex = Mathf.RoundToInt((lastPosition + borderSpacing - originalElemPosition) / elemSpacing);
          int firstIndex = Mathf.RoundToInt((firstPosition + borderSpacing - originalElemPosition) / elemSpacing);
          int sPrevIndex = lastIndex + (reverseDirection ? -1 : 1);
          // Continuing the example, fIndex is 1.5 when not reversed, so with indexes[0] in slot 0
          // (sPrevIndex 1) it qualifies to move to the far end.
          float fIndex = posNegUnit + (reverseDirection ? 1 : -1);

          // Forward test: fIndex must pass the slot after indexes[0]; when neither reversed nor
          // loopable, the end item must also lie short of the negated clamp limit by over 0.001,
          // so the pool stops at the content's end.
          isInfinity = (!isLoopable && (!reverseDirection ||
              (reverseDirection && fIndex < borderSpacing - elemSpacing && lastIndex < 0)) || isLoopable) &&
              (reverseDirection ||
              (-((firstPosition * (isVertical ? _sliderDirection.y : _sliderDirection.x)) - -clampLimitPosition) > 0.001f || isLoopable)) &&
              fIndex > (reverseDirection ? lastIndex : sPrevIndex);

          // Backward test: fIndex must fall below the slot of indexes[0]; when neither reversed
          // nor loopable that slot must also be above 0, so items never recycle before the first
          // slot.
          isSupInfinity = (!isLoopable && (reverseDirection ||
              (!reverseDirection && fIndex > borderSpacing && lastIndex > 0)) || isLoopable) &&
              (!reverseDirection ||
              (-((firstPosition * (isVertical ? _sliderDirection.y : _sliderDirection.x)) - -clampLimitPosition) > 0.001f || isLoopable)) &&
              fIndex < (reverseDirection ? sPrevIndex : lastIndex);

          // Reversed sliders swap which flag drives which end, since their slots run the opposite
          // way.
          if ((!reverseDirection && isInfinity) || (reverseDirection && isSupInfinity)) {
            indexes.Add(last);
            indexes.RemoveAt(0);
            // Jumps the item maxVisiblePoolElements slots along the slide axis and hands it to
            // EventNewPoolElemRight listeners to refill its content.
            last.transform.localPosition += (_sliderDirection * elemSpacing) * maxVisiblePoolElements;
            if(EventNewPoolElemRight != null) {
              EventNewPoolElemRight(last);
            }
          } else if ((!reverseDirection && isSupInfinity) || (reverseDirection && isInfinity)) {
            indexes.Insert(0, first);
            indexes.RemoveAt(indexes.Count - 1);
            // Moves the item back by the same jump and reports it through EventNewPoolElemLeft.
            first.transform.localPosition -= (_sliderDirection * elemSpacing) * maxVisiblePoolElements;
            if (EventNewPoolElemLeft != null) {
              EventNewPoolElemLeft(first);
            }
          }

          count++;
          if(count > poolElemsCount) {
            Debug.LogError("Infinite loop on slider...");
            break;
          }

        } while (isInfinity || isSupInfinity);

      }

      _forceUpdate = false;
    }

    //Animations
    if(_processing || !isAnimation) {
      return;
    }

    Vector3 pos = kineticObject.localPosition;

    // Speed 15 with a 0.02 s frame moves 0.3 units; vertical sliders never move on x and
    // horizontal ones never on y.
    pos.x += isVertical ? 0f : (speed.x * Time.deltaTime);
    pos.y += isHorizontal ? 0f : (speed.y * Time.deltaTime);

    if(!isLoopable) {
      pos.x = pos.x < minLimit.x ? minLimit.x : pos.x;
      pos.x = pos.x > maxLimit.x ? maxLimit.x : pos.x;
      pos.y = pos.y < minLimit.y ? minLimit.y : pos.y;
      pos.y = pos.y > maxLimit.y ? maxLimit.y : pos.y;
    }

    kineticObject.localPosition = pos;
  }

  /// <summary>
  /// Raised with the item just moved to the start or end of the pool.
  /// </summary>
  public event System.Action<GameObject> EventNewPoolElemLeft;
  public event System.Action<GameObject> EventNewPoolElemRight;

  /// <summary>
  /// Calling this before Awake stops Awake from overwriting these origins.
  /// </summary>
  public void SetOriginalPositions(Vector3 sliderPos, Vector3 elemPos) {
    _originalSliderPos = sliderPos;
    _originalElemPos = elemPos;
    _originalPositionsSet = true;
  }

  public void StopProcessing() {
    _processing = false;
    if (_coroutine != null) {
      StopCoroutine(_coroutine);
      _coroutine = null;
    }
  }

  public void GeneratePoolItems(int count, int extraStartPos) {
    if(!isPooled) {
      return;
    }

    // Direction is still zero if this runs before Awake, so it is derived here the same way.
    if(_sliderDirection == Vector3.zero) {
      _sliderDirection = isVertical ? Vector3.up : Vector3.right;

      if (reverseDirection) {
        _sliderDirection *= -1f;
      }
    }

    if(count > poolElemsCount) {
      count = poolElemsCount;
      Debug.LogWarning("Pool items count is " + count + " max");
    }

    // The first entry is the clone template, so an empty list or null first item aborts.
    if(indexes == null || indexes.Count == 0 || indexes[0] == null) {
      Debug.LogError("Poolable items need at least one element to be cloned");
      return;
    }

    // realIndex runs 0 to count - 1 while i is the slot offset by extraStartPos; missing items are
    // cloned from indexes[0] under its parent, existing ones reactivated.
    for (int i = extraStartPos; i < count + extraStartPos; i++) {
      int realIndex = i - extraStartPos;

      GameObject obj;
      if(realIndex >= indexes.Count) {
        obj = Instantiate(indexes[0], indexes[0].transform.position, indexes[0].transform.rotation) as GameObject;
        obj.transform.parent = indexes[0].transform.parent;
        indexes.Add(obj);

      } else {
        obj = indexes[realIndex].gameObject;
        obj.SetActive(true);
      }
      obj.transform.localPosition = _originalElemPos + (_sliderDirection * elemSpacing) * (realIndex + extraStartPos);
    }

    // Entries from count + extraStartPos onward are hidden but kept for reuse.
    for (int k = count + extraStartPos; k < indexes.Count; k++) {
      indexes[k].gameObject.SetActive(false);
    }

    if(!isVertical) {
      if (_sliderDirection.x > 0) {
        // The range spans the whole pool, not just count items: spacing 2 and a pool of 10 give
        // minLimit.x = -18.
        minLimit.x = Mathf.Min(0f, -(elemSpacing * (poolElemsCount - 1)));
      } else {
        // Reversed sliders extend maxLimit instead, less the element origin offset, never below 0.
        maxLimit.x = Mathf.Max(0f, (elemSpacing * (poolElemsCount - 1)) - _originalElemPos.x);
      }
    } else {
      if (_sliderDirection.y > 0) {
        minLimit.y = Mathf.Min(0f, -(elemSpacing * (poolElemsCount - 1)));
      } else {
        maxLimit.y = Mathf.Max(0f, (elemSpacing * (poolElemsCount - 1)) - _originalElemPos.y);
      }
    }

    kineticObject.localPosition = _originalSliderPos;
  }

  public void AlignSliderItems() {
    // Non-indexed sliders with no items pass this check; the loop does nothing and a positive
    // spacing gives a forward limit of 0.
    if (isPooled || (isIndexed && (indexes == null || indexes.Count == 0 || indexes[0] == null))) {
      Debug.LogError("Is pooled or no indexes detected");
      return;
    }

    for (int i = 0; i < indexes.Count; i++) {
      GameObject obj = indexes[i].transform.gameObject;
      obj.transform.localPosition = _originalElemPos + (_sliderDirection * elemSpacing) * i;
    }

    if (!isVertical) {
      if (_sliderDirection.x > 0) {
        // Four items with spacing 3 span 9 units, so minLimit.x becomes -9.
        minLimit.x = Mathf.Min(0f, -(elemSpacing * (indexes.Count - 1)));
      } else {
        maxLimit.x = Mathf.Max(0f, (elemSpacing * (indexes.Count - 1)) - _originalElemPos.x);
      }
    } else {
      if (_sliderDirection.y > 0) {
        minLimit.y = Mathf.Min(0f, -(elemSpacing * (indexes.Count - 1)));
      } else {
        maxLimit.y = Mathf.Max(0f, (elemSpacing * (indexes.Count - 1)) - _originalElemPos.y);
      }
    }

    kineticObject.localPosition = _originalSliderPos;
  }

  public void ForceUpdate() {
    _forceUpdate = true;
  }

  /// <summary>
  /// Same distance-based scaling as in Awake, reapplied each active frame so scales follow the
  /// moving items.
  /// </summary>
  protected virtual void CenterAnimation() {
    for (int i = 0; i < indexes.Count; i++) {

      float pos = !isVertical ? indexes[i].transform.position.x : indexes[i].transform.position.y;
      if (pos < -scaleDistance || pos > scaleDistance) {
        indexes[i].transform.localScale = Vector3.one * notCenterScale;
      } else {
        indexes[i].transform.localScale = Vector3.one * (((notCenterScale - centerScale) * (Mathf.Abs(pos) / scaleDistance)) + centerScale);
      }
    }
  }

  /// <summary>
  /// Input handlers ignore events until this is called; release and swipe handling clear it again.
  /// </summary>
  protected void StartProcessing() {
    _processing = true;
  }

  private void HandleEventMove(MoveData data) {
    if (!_processing) {
      return;
    }

    // A new drag takes over from any ease still in flight.
    if(_coroutine != null) {
      StopCoroutine(_coroutine);
      _coroutine = null;
    }

    // Past a limit the drag is damped to a quarter: a 1-unit pointer move shifts the content 0.25.
    int dampFactorX = (kineticObject.localPosition.x < minLimit.x || kineticObject.localPosition.x > maxLimit.x) && !isLoopable ? 4 : 1;
    int dampFactorY = (kineticObject.localPosition.y < minLimit.y || kineticObject.localPosition.y > maxLimit.y) && !isLoopable ? 4 : 1;

    float deltaX = invertX ? (data.PreviousWorldPos.x - data.CurrentWorldPos.x) : (data.CurrentWorldPos.x - data.PreviousWorldPos.x);
    float deltaY = invertY ? (data.PreviousWorldPos.y - data.CurrentWorldPos.y) : (data.CurrentWorldPos.y - data.PreviousWorldPos.y);

    float max_x = maxLimit.x + Mathf.Abs(extraMax.x);
    float min_x = minLimit.x - Mathf.Abs(extraMin.x);
    float max_y = maxLimit.y + Mathf.Abs(extraMax.y);
    float min_y = minLimit.y - Mathf.Abs(extraMin.y);

    Vector3 pos = kineticObject.localPosition;

    pos.x += isVertical ? 0f : (deltaX / dampFactorX);
    pos.y += isHorizontal ? 0f : (deltaY / dampFactorY);

    // Hard stops apply only for nonzero extra values on non-loopable sliders.
    pos.x = extraMax.x != 0 && pos.x > max_x && !isLoopable ? max_x : pos.x;
    pos.x = extraMin.x != 0 && pos.x < min_x && !isLoopable ? min_x : pos.x;
    pos.y = extraMax.y != 0 && pos.y > max_y && !isLoopable ? max_y : pos.y;
    pos.y = extraMin.y != 0 && pos.y < min_y && !isLoopable ? min_y : pos.y;

    kineticObject.localPosition = pos;
  }

  private void HandleEventRelease(ReleaseData data) {
    if (!_processing) {
      return;
    }

    // Later move events are ignored until StartProcessing is called again.
    _processing = false;

    if(_coroutine != null) {
      StopCoroutine(_coroutine);
      _coroutine = null;
    }

    Vector2 movePos = new Vector2(kineticObject.localPosition.x, kineticObject.localPosition.y);

    // Out-of-bounds content is pulled back; only the first matching case applies, and the x cases
    // also clamp y.
    if (!isLoopable) {
      if (kineticObject.localPosition.x < minLimit.x) {
        float y = kineticObject.localPosition.y;
        y = y < minLimit.y ? minLimit.y : y;
        y = y > maxLimit.y ? maxLimit.y : y;
        movePos.x = minLimit.x;
        movePos.y = y;

      } else if (kineticObject.localPosition.x > maxLimit.x) {
        float y = kineticObject.localPosition.y;
        y = y < minLimit.y ? minLimit.y : y;
        y = y > maxLimit.y ? maxLimit.y : y;
        movePos.x = maxLimit.x;
        movePos.y = y;

      } else if (kineticObject.localPosition.y < minLimit.y) {
        movePos.x = kineticObject.localPosition.x;
        movePos.y = minLimit.y;
      } else if (kineticObject.localPosition.y > maxLimit.y) {
        movePos.x = kineticObject.localPosition.x;
        movePos.y = maxLimit.y;
      }
    }

    // Snaps to the nearest item: content at -4 with items at 0, 3 and 6 picks 3 and targets -3,
    // putting that item at the origin.
    if (isIndexed) {
      float absolute_closest_x = movePos.x;
      float absolute_closest_y = movePos.y;

      for (int i = 0; i < indexes.Count; i++) {
        if (Mathf.Abs(-movePos.x - indexes[i].transform.localPosition.x) < Mathf.Abs(-movePos.x - absolute_closest_x)) {
          absolute_closest_x = indexes[i].transform.localPosition.x;
        }
        if (Mathf.Abs(-movePos.y - indexes[i].transform.localPosition.y) < Mathf.Abs(-movePos.y - absolute_closest_y)) {
          absolute_closest_y = indexes[i].transform.localPosition.y;
        }
      }
      movePos.x = isVertical ? movePos.x : -absolute_closest_x;
      movePos.y = isHorizontal ? movePos.y : -absolute_closest_y;
    }

    _coroutine = MoveCoroutine(movePos, EEASE_TYPE.EASE_OUT_EXPO);
    StartCoroutine(_coroutine);
  }

  private void HandleEventSwipe(SwipeData data) {
    if (!_processing || !data.OnRelease) {
      return;
    }

      // Out-of-bounds content or a swipe across the slide axis is ignored, leaving _processing
      // set.
      if ((((kineticObject.localPosition.y < minLimit.y || kineticObject.localPosition.y > maxLimit.y) ||
        (kineticObject.localPosition.x < minLimit.x || kineticObject.localPosition.x > maxLimit.x)) && !isLoopable) ||
        (isHorizontal && (data.Direction != EDIRECTION.LEFT && data.Direction != EDIRECTION.RIGHT)) ||
        (isVertical && (data.Direction != EDIRECTION.UP && data.Direction != EDIRECTION.DOWN))) {
        return; 
      }

      _processing = false;

      if(_coroutine != null) {
        StopCoroutine(_coroutine);
        _coroutine = null;
      }

      float speedWorld = data.SpeedWorld;

      // Single-axis sliders measure speed along their own axis only.
      speedWorld = isVertical ? Mathf.Abs(data.DistanceWorld.y / data.DeltaTime) : speedWorld;
      speedWorld = isHorizontal ? Mathf.Abs(data.DistanceWorld.x / data.DeltaTime) : speedWorld;
      speedWorld = speedWorld > _SPEED_CAP ? _SPEED_CAP : speedWorld;

      // Faster swipes glide longer: speed 50 gives 1.5 s, the cap gives 3 s.
      float totalTime = Mathf.Lerp(0, 3f, speedWorld / _SPEED_CAP);

      Vector2 movement = data.DistanceWorld.normalized * (speedWorld / desacelaration);
      movement.x = invertX ? -movement.x : movement.x;
      movement.y = invertY ? -movement.y : movement.y;
      movement.x = isVertical ? 0 : movement.x;
      movement.y = isHorizontal ? 0 : movement.y;

      Vector2 movePos = new Vector2(kineticObject.localPosition.x, kineticObject.localPosition.y);

      // An out-of-range glide target is clamped and eased with EASE_OUT_BACK in half the time.
      if (isKinematic) {
        movePos += movement;

        // Only built here; later steps may replace it before the final StartCoroutine.
        _coroutine = MoveCoroutine(movePos, totalTime, EEASE_TYPE.EASE_OUT_CUBIC);

        if (!isLoopable) {
          if (movePos.x < minLimit.x || movePos.x > maxLimit.x || movePos.y < minLimit.y || movePos.y > maxLimit.y) {
            movePos.x = movePos.x < minLimit.x ? minLimit.x : movePos.x;
            movePos.x = movePos.x > maxLimit.x ? maxLimit.x : movePos.x;
            movePos.y = movePos.y < minLimit.y ? minLimit.y : movePos.y;
            movePos.y = movePos.y > maxLimit.y ? maxLimit.y : movePos.y;
            totalTime /= 2f;
            _coroutine = MoveCoroutine(movePos, totalTime, EEASE_TYPE.EASE_OUT_BACK);
          }
        }

      }

      if (isIndexed) {
        // Without a glide the search starts from infinity, so any item at a finite position beats
        // it.
        float absolute_closest_x = isKinematic ? movePos.x : Mathf.Infinity;
        float absolute_closest_y = isKinematic ? movePos.y : Mathf.Infinity;

        for (int i = 0; i < indexes.Count; i++) {
          if (Mathf.Abs(-movePos.x - indexes[i].transform.localPosition.x) < Mathf.Abs(-movePos.x - absolute_closest_x)) {
            absolute_closest_x = indexes[i].transform.localPosition.x;
          }
          if (Mathf.Abs(-movePos.y - indexes[i].transform.localPosition.y) < Mathf.Abs(-movePos.y - absolute_closest_y)) {
            absolute_closest_y = indexes[i].transform.localPosition.y;
          }
        }
        // The snap target never passes maxLimit, or minLimit when reversed, on the slide axis.
        movePos.x = isVertical ? movePos.x : !reverseDirection ? Mathf.Min(-absolute_closest_x, maxLimit.x) : Mathf.Max(-absolute_closest_x, minLimit.x);
        movePos.y = isHorizontal ? movePos.y : !reverseDirection ? Mathf.Min(-absolute_closest_y, maxLimit.y) : Mathf.Max(-absolute_closest_y, minLimit.y);

        // Replaces the unstarted glide with the snap, reusing the glide duration.
        if(_coroutine != null) {
				  StopCoroutine(_coroutine);
			  }
			  _coroutine = MoveCoroutine(movePos, totalTime, EEASE_TYPE.EASE_OUT_BACK);
      }

      // Non-kinematic, non-indexed sliders stay where they are after a swipe.
      if (_coroutine != null) {
        StartCoroutine(_coroutine);
      }
  }

  /// <summary>
  /// Duration is distance over speed on the slower axis: 6 units at speed (15, 15) takes 0.4 s; a
  /// zero speed component counts as 0 s.
  /// </summary>
  private IEnumerator MoveCoroutine(Vector2 moveTo, EEASE_TYPE easetype, bool forceUpdateOnEnd = false) {
    float totalTimeX = speed.x == 0 ? 0 : (Vector2.Distance((Vector2)kineticObject.localPosition, moveTo) / speed.x);
    float totalTimeY = speed.y == 0 ? 0 : (Vector2.Distance((Vector2)kineticObject.localPosition, moveTo) / speed.y);
    float totalTime = Mathf.Max(totalTimeX, totalTimeY);
    IEnumerator move = MoveCoroutine(moveTo, totalTime, easetype);
    // Stepping the timed overload by hand lets _forceUpdate be set after it finishes.
    while (move.MoveNext()) {
      yield return move.Current;
    }
    _forceUpdate = forceUpdateOnEnd;
  }

  private IEnumerator MoveCoroutine(Vector2 moveTo, float totalTime, EEASE_TYPE easetype) {
    float time = 0;
    Vector3 start = kineticObject.localPosition;
    Vector3 pos = start;

    // The first step waits a frame; a totalTime of 0 or less skips the loop and jumps straight to
    // moveTo.
    while (time < totalTime) {
      yield return null;
      time += Time.deltaTime;

      pos.x = SystemManager.EaseMethod(easetype, start.x, moveTo.x, time / totalTime);
      pos.y = SystemManager.EaseMethod(easetype, start.y, moveTo.y, time / totalTime);

      kineticObject.localPosition = pos;
    }

    // time / totalTime can pass 1 on the last frame, so the exact target is written afterwards; z
    // keeps its start value.
    pos.x = moveTo.x;
    pos.y = moveTo.y;
    kineticObject.localPosition = pos;
    // Clearing this lets Update stop its per-frame pass once nothing else is active.
    _coroutine = null;
  }

  //Cuando clicamos un boton nos vamos a el
  private void MoveToElement(tk2dUIItem elem) {
  	// Ignored unless indexed and not auto-scrolling.
  	if (!isIndexed || isAnimation) {
      return;
    }

    // Stays zero if elem is not in indexes, sending the slider back to its origin.
    Vector2 pos = Vector3.zero;

    for (int i = 0; i < indexes.Count; i++) {
      if (indexes[i] == elem.gameObject) {
        pos = -indexes[i].transform.localPosition;
      }
    }

  	if(_coroutine != null) {
      StopCoroutine(_coroutine);
    }
  	// forceUpdateOnEnd gives one more centering and recycling pass after arrival.
  	_coroutine = MoveCoroutine(pos, EEASE_TYPE.EASE_OUT_EXPO, true);
    StartCoroutine(_coroutine);
  }
}

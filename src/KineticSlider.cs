/*
 * Lets the user drag a transform between minLimit and maxLimit, with optional rubber-band
 * overshoot, and fling it with a swipe. While _processing is set by StartProcessing, drag deltas
 * move the object directly. On release, an object that is out of bounds is tweened back to the
 * nearest limit. A release swipe inside the limits tweens the object onward by a distance and time
 * scaled from the swipe speed. Update applies any nonzero speed each frame while no drag is
 * active, clamped to the limits.
 */
using System;

[UnityEngine.RequireComponent(typeof(UnityEngine.BoxCollider2D), typeof(tk2dUIItem))]
public class KineticSlider : UnityEngine.MonoBehaviour {

  public bool InvertX { get; protected set; }
  public bool InvertY { get; protected set; }
  /// <summary>
  /// An axis whose min and max limits are equal cannot move.
  /// </summary>
  public bool LockedX {
    get { 
      return this.minLimit.x == this.maxLimit.x;
    }
  }
  public bool LockedY {
    get { 
      return this.minLimit.y == this.maxLimit.y;
    }
  }
  public UnityEngine.Transform kineticObject;
  public UnityEngine.Vector2 minLimit;
  public UnityEngine.Vector2 maxLimit;
  /// <summary>
  /// Extra distance, taken as absolute, that a drag may pass beyond the matching limit; a zero
  /// value leaves that side unclamped during a drag.
  /// </summary>
  public UnityEngine.Vector2 extraMax;
  public UnityEngine.Vector2 extraMin;
  /// <summary>
  /// Velocity in units per second that Update applies each frame while no drag is active.
  /// </summary>
  public UnityEngine.Vector2 speed;
  
  /// <summary>
  /// Divisor for drag movement past a limit and for swipe distance.
  /// </summary>
  private const System.Int32 _DECELARATION   = 4;
  private const float _SPEED_CAP       = 100F;
  private       System.Boolean _processing;

  // Lifecycle methods ---------------------------------------------------------
  // ---------------------------------------------------------------------------
  protected virtual void Awake() {
    
    this._processing = false;
    this.InvertX = this.InvertY   = false;
  }
  
  protected virtual void Start() {
    
  }

  protected virtual void OnEnable() {
    
  	InputManager.EventMove    += HandleEventMove;
  	InputManager.EventSwipe   += HandleEventSwipe;
  	InputManager.EventRelease += HandleEventRelease;
  }
  
  protected virtual void OnDisable() {
    
  	InputManager.EventMove    -= HandleEventMove;
  	InputManager.EventSwipe   -= HandleEventSwipe;
  	InputManager.EventRelease -= HandleEventRelease;
  }

  protected virtual void Update() {
    
  	// Skipped while dragging, so drag input and this velocity never move the object in the same
  	// frame.
  	if (this._processing || this.speed == UnityEngine.Vector2.zero) {
  		return;
  	}
	
  	this.kineticObject.Translate(this.speed.x * UnityEngine.Time.deltaTime, this.speed.y * UnityEngine.Time.deltaTime, 0);
  	
  	var localPos  = this.kineticObject.localPosition;
  	// Clamps to the hard limits, ignoring the extra overshoot range.
  	localPos.x    = localPos.x < this.minLimit.x ? this.minLimit.x : localPos.x;
	localPos.x    = localPos.x > this.maxLimit.x ? this.maxLimit.x : localPos.x;
  	localPos.y    = localPos.y < this.minLimit.y ? this.minLimit.y : localPos.y;
  	localPos.y    = localPos.y > this.maxLimit.y ? this.maxLimit.y : localPos.y;
  	this.kineticObject.localPosition = localPos;
  }

  // Public methods ------------------------------------------------------------
  // ---------------------------------------------------------------------------
  public void StopProcessing() {
    
    // Ends any drag, velocity and running tween at once.
    this._processing = false;
    this.speed = UnityEngine.Vector2.zero;
    iTween.Stop(this.kineticObject.gameObject);
  }
  
  
  // Protected methods ---------------------------------------------------------
  // ---------------------------------------------------------------------------
  protected void StartProcessing() {
    
  	this._processing = true;
  }
  
  private void HandleEventMove(MoveData data) {
    
  	if (!this._processing) {
  		return;
  	}
		
  	iTween.Stop(this.kineticObject.gameObject);
  	
  	// Past a limit, a drag moves at a quarter rate, so a 2 unit drag moves 0.5 and gives a
  	// rubber-band feel.
  	var qtyX   = this.kineticObject.localPosition.x < this.minLimit.x || this.kineticObject.localPosition.x > this.maxLimit.x ? _DECELARATION : 1;
  	var qtyY   = this.kineticObject.localPosition.y < this.minLimit.y || this.kineticObject.localPosition.y > this.maxLimit.y ? _DECELARATION : 1;
  	
  	// Inverted axes move opposite to the finger.
  	var moveX = InvertX ? data.PreviousWorldPos.x - data.CurrentWorldPos.x : data.CurrentWorldPos.x - data.PreviousWorldPos.x;
  	var moveY = InvertY ? data.PreviousWorldPos.y - data.CurrentWorldPos.y : data.CurrentWorldPos.y - data.PreviousWorldPos.y;
  	
  	// Overshoot bounds: maxLimit.x of 10 with extraMax.x of -2 gives 12, because the extra value
  	// is taken as absolute.
  	var realMaxX   = this.maxLimit.x + UnityEngine.Mathf.Abs(this.extraMax.x);
  	var realMinX   = this.minLimit.x - UnityEngine.Mathf.Abs(this.extraMin.x);
  	var realMaxY   = this.maxLimit.y + UnityEngine.Mathf.Abs(this.extraMax.y);
  	var realMinY   = this.minLimit.y - UnityEngine.Mathf.Abs(this.extraMin.y);
  	
  	var newPos = this.kineticObject.localPosition;
  	newPos.x += this.LockedX ? 0 : moveX / qtyX;
  	newPos.y += this.LockedY ? 0 : moveY / qtyY;
  	
  	// Each side is clamped only when its extra value is nonzero.
  	newPos.x  = this.extraMax.x != 0 && newPos.x > realMaxX ? realMaxX : newPos.x;
  	newPos.x  = this.extraMin.x != 0 && newPos.x < realMinX ? realMinX : newPos.x;
  	newPos.y  = this.extraMax.y != 0 && newPos.y > realMaxY ? realMaxY : newPos.y;
  	newPos.y  = this.extraMin.y != 0 && newPos.y < realMinY ? realMinY : newPos.y;
  	this.kineticObject.localPosition = newPos;
  }
  
  private void HandleEventRelease(ReleaseData data) {
    
  	if (!this._processing) {
  		return;
  	}
  	
  	// The drag ends here whatever the position; inside the limits nothing else happens.
  	this._processing = false;
  	
    var localPosition = this.kineticObject.localPosition;
  	// Only the first out-of-bounds case is handled, x before y; an x correction also clamps y into
  	// range, so one tween fixes both axes.
  	if (localPosition.x < this.minLimit.x) {
		
      var yValue = this.kineticObject.localPosition.y;
		  yValue     = yValue < this.minLimit.y ? this.minLimit.y : yValue;
		  yValue     = yValue > this.maxLimit.y ? this.maxLimit.y : yValue;
  		// Inside the iTweenStop callback, the return tween uses speed 15, so its duration depends
  		// on the distance.
  		SystemManager.Instance.iTweenStop(this.kineticObject.gameObject, () => {

  			iTween.MoveTo (this.kineticObject.gameObject, iTween.Hash(
  				"x", this.minLimit.x,
  				"y", yValue,
  				"speed", 15,
  				"islocal", true
  			));
  		});
			this._processing = false;
  	} else if (this.kineticObject.localPosition.x > this.maxLimit.x) {
			
		var yValue = this.kineticObject.localPosition.y;
		  yValue   = yValue < this.minLimit.y ? this.minLimit.y : yValue;
		  yValue   = yValue > this.maxLimit.y ? this.maxLimit.y : yValue;
  		SystemManager.Instance.iTweenStop(this.kineticObject.gameObject, () => {
  			
  			iTween.MoveTo(this.kineticObject.gameObject, iTween.Hash(
  				"x", this.maxLimit.x,
  				"y", yValue,
  				"speed", 15,
  				"islocal", true
  			));
  		});
			this._processing = false;
  	} else if (this.kineticObject.localPosition.y < this.minLimit.y) {
  		SystemManager.Instance.iTweenStop(this.kineticObject.gameObject, () => {
  			
  			iTween.MoveTo (this.kineticObject.gameObject, iTween.Hash(
  				"y", this.minLimit.y,
  				"speed", 15,
  				"islocal", true
  			));
  		});
			this._processing = false;
  	} else if (this.kineticObject.localPosition.y > this.maxLimit.y) {
  		SystemManager.Instance.iTweenStop(this.kineticObject.gameObject, () => {
  			
  			iTween.MoveTo(this.kineticObject.gameObject, iTween.Hash(
  				"y", this.maxLimit.y,
  				"speed", 15,
  				"islocal", true
  			));
  		});
			this._processing = false;
  	}
  }
  
  private void HandleEventSwipe(SwipeData data) {
    
  	// A fling needs an active drag, a swipe reported on release, an object inside all limits, and
  	// a direction along an unlocked axis.
  	if (   !this._processing || !data.OnRelease
        || this.kineticObject.localPosition.y < this.minLimit.y || this.kineticObject.localPosition.y > this.maxLimit.y
        || this.kineticObject.localPosition.x < this.minLimit.x || this.kineticObject.localPosition.x > this.maxLimit.x
        || (this.LockedY && data.Direction != EDIRECTION.LEFT && data.Direction != EDIRECTION.RIGHT)
        || (this.LockedX && data.Direction != EDIRECTION.UP && data.Direction != EDIRECTION.DOWN)) {
  		return;
  	}
  	
  	// Clearing the flag makes later move events return early instead of competing with the fling
  	// tween.
  	this._processing = false;
  	SystemManager.Instance.iTweenStop(this.kineticObject.gameObject, () => {
      System.Single speed = data.SpeedWorld;
      // With a single free axis, the speed comes from that axis alone as distance over delta time;
      // it is then capped at 100.
      speed = this.LockedX ? UnityEngine.Mathf.Abs(data.DistanceWorld.y / data.DeltaTime) : speed;
      speed = this.LockedY ? UnityEngine.Mathf.Abs(data.DistanceWorld.x / data.DeltaTime) : speed;
      speed = speed > _SPEED_CAP ? _SPEED_CAP : speed;
		
      // Duration and distance scale with speed: at 50 the tween lasts 1.5 s and travels 12.5 units
      // along the swipe direction.
      var newTime = UnityEngine.Mathf.Lerp(0F, 3F, speed / _SPEED_CAP);
      var iTweenParams = iTween.Hash("islocal", true);
		
      var newDistance = data.DistanceWorld.normalized * (speed / _DECELARATION);
      newDistance.x   = this.InvertX ? -newDistance.x : newDistance.x;
      newDistance.y   = this.InvertY ? -newDistance.y : newDistance.y;
      newDistance.x   = this.LockedX ? 0 : newDistance.x;
      newDistance.y   = this.LockedY ? 0 : newDistance.y;
      var newPos = new UnityEngine.Vector2(this.kineticObject.localPosition.x + newDistance.x, this.kineticObject.localPosition.y + newDistance.y);
      // A fling that would leave the limits stops at them in half the time, with an ease that
      // overshoots and settles back; otherwise it eases out cubically.
      if (newPos.x < this.minLimit.x || newPos.x > this.maxLimit.x || newPos.y < this.minLimit.y || newPos.y > this.maxLimit.y) {

        newPos.x = newPos.x < this.minLimit.x ? this.minLimit.x : newPos.x;
        newPos.x = newPos.x > this.maxLimit.x ? this.maxLimit.x : newPos.x;
        newPos.y = newPos.y < this.minLimit.y ? this.minLimit.y : newPos.y;
        newPos.y = newPos.y > this.maxLimit.y ? this.maxLimit.y : newPos.y;
        newTime /= 2;
        iTweenParams.Add("easetype", iTween.EaseType.easeOutBack);
      } else {
	
        iTweenParams.Add("easetype", iTween.EaseType.easeOutCubic);
      }
			
      iTweenParams.Add("x", newPos.x);
      iTweenParams.Add("y", newPos.y);
      iTweenParams.Add("time", newTime);
      iTween.MoveTo(this.kineticObject.gameObject, iTweenParams);
  	});
  }
}

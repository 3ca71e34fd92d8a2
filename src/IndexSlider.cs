/*
 * Base carousel that shows one of _size items at a time, with a row of page indicators. Input
 * moves the content only after StartProcessing sets _processing. Drags slide the content
 * horizontally and release tweens it back. A swipe changes CurrentIndex with wraparound, offsets
 * the content by itemOffset and tweens its local x back to 0. Subclasses fill _size and
 * _activeContent and hook SetInfo, MovingStart and MovingComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class IndexSlider : UnityEngine.MonoBehaviour {
	
  /// <summary>
  /// Distance one item shift moves the content: MoveLeft adds it and MoveRight subtracts it.
  /// </summary>
  public UnityEngine.Vector2 itemOffset = new UnityEngine.Vector3(7F, 0);
	public UnityEngine.GameObject content;
	public System.Int32 CurrentIndex { get; protected set; }
	public tk2dSprite indicator;
	
	protected System.Collections.Generic.List<UnityEngine.GameObject> _activeContent;
	protected System.Collections.Generic.List<tk2dSprite> _indicators;
	protected System.Int32 _size;
	protected System.Single _INDICATOR_SPACING     = 1F;
  protected System.String _INDICATOR_SELECTED_NAME   = "tab_current";
	protected System.String _INDICATOR_UNSELECTED_NAME = "tab_other";
	protected System.Single _ITEM_SPACING          = 7F;
	protected System.Boolean _processing;
	private System.Collections.IEnumerator _coroutine;
	
	
	// Lifecycle methods ---------------------------------------------------------
	// ---------------------------------------------------------------------------
	protected void Awake () {

		this.CurrentIndex = 0;
		this._size	      = 0;
		this._processing  = false;
		this._indicators  = new System.Collections.Generic.List<tk2dSprite>();
	}

	protected void Start () {

		// Indicators are centered on the first one's position. For 5 items it moves 2 spacings
		// left, giving -2 to 2. For 4 items it moves 2 left and then half a spacing back, giving
		// -1.5, -0.5, 0.5 and 1.5.
		if (this.indicator != null) {
			
      this.indicator.transform.Translate(-this._INDICATOR_SPACING * UnityEngine.Mathf.Floor (this._size / 2F), 0, 0);

			if (this._size % 2 == 0) {
				
        this.indicator.transform.Translate(this._INDICATOR_SPACING / 2F, 0, 0);
			}

			this._indicators.Add(this.indicator);
			for (var i = 1; i < this._size; i++) {
				
        // Copies share the first indicator's parent and are laid out one spacing apart to its
        // right.
        this._indicators.Add(UnityEngine.Object.Instantiate(this.indicator.gameObject).GetComponent<tk2dSprite>());
				this._indicators[i].transform.parent = this.indicator.transform.parent;
				this._indicators[i].transform.position = this.indicator.transform.position;
				this._indicators[i].transform.Translate(this._INDICATOR_SPACING * i, 0, 0);
			}

			this._indicators[this.CurrentIndex].SetSprite(this._INDICATOR_SELECTED_NAME);
		}
	}

  protected void OnEnable () {
    
    InputManager.EventSwipe   += HandleSwipe;
    InputManager.EventMove    += HandleMove;
    InputManager.EventRelease += this.HandleRelease;
    
    this._processing = false;
    // Clears any drag state and running tween left over from before the object was disabled.
    iTween.Stop(this.content);
    // The list is filled in Start, which runs after the first OnEnable, so SetInfo is skipped
    // until indicators exist.
    if (this._indicators.Count > 0) {
    this.SetInfo();
    }
  }
  
  protected void OnDisable () {
    
    InputManager.EventSwipe   -= HandleSwipe;
    InputManager.EventMove    -= HandleMove;
    InputManager.EventRelease -= this.HandleRelease;
    
  }
  
  // Protected methods ---------------------------------------------------------
  // ---------------------------------------------------------------------------
  protected virtual void SetInfo() {
    
  }

  protected virtual void StartProcessing() {

  	this._processing = true;
  }
  
  protected virtual void ResetIndicators() {
    
    if(this._indicators.Count > 0) {
        // Rebuilds the row for the current _size: the first indicator is re-centered from local x
        // 0, missing copies are created, and all copies are reset and repositioned.
        this.indicator.transform.localPosition = new UnityEngine.Vector3(0, this.indicator.transform.localPosition.y, this.indicator.transform.localPosition.z);

        this.indicator.transform.Translate(-this._INDICATOR_SPACING * UnityEngine.Mathf.Floor(this._size / 2F), 0, 0);

        if (this._size % 2 == 0) {
          this.indicator.transform.Translate(this._INDICATOR_SPACING / 2F, 0, 0);
        }
		
        for (var i = 1; i < this._size; i++) {
          if (this._indicators.Count <= i) {
            this._indicators.Add(UnityEngine.Object.Instantiate(this.indicator.gameObject).GetComponent<tk2dSprite>());
            this._indicators[i].transform.parent = this.indicator.transform.parent;
          }
		  this._indicators[i].SetSprite        (this._INDICATOR_UNSELECTED_NAME);
          this._indicators[i].transform.position = this.indicator.transform.position;
          this._indicators[i].transform.Translate(this._INDICATOR_SPACING * i, 0, 0);
        }

        this._indicators[this.CurrentIndex].SetSprite(this._INDICATOR_SELECTED_NAME);

        if (this._indicators.Count > this._size) {
          // Destroys surplus indicators from the end; i stays at _size because each removal shifts
          // the next surplus into that index, so 6 indicators for 4 items removes index 4 twice.
          for (int i = this._size; i < this._indicators.Count; i = this._size) {

            UnityEngine.Object.Destroy(this._indicators[i].gameObject);
            this._indicators.Remove(this._indicators[i]);
          } 
        }


      }
  }
	
	protected virtual void MovingStart () {
		
	}
	
	protected virtual void MovingComplete() {
		
	}
  
  protected virtual void MoveLeft () {
		
		if (this._size == 0) {
			return;
		}
		
		if (this.indicator != null) {
		this._indicators[this.CurrentIndex].SetSprite(this._INDICATOR_UNSELECTED_NAME);
		}
    // Advances with wraparound: with 3 items, index 2 goes to 0.
    this.CurrentIndex        = this.CurrentIndex == (this._size - 1) ? 0 : this.CurrentIndex + 1;
		if (this.indicator != null) {
		this._indicators[this.CurrentIndex].SetSprite(this._INDICATOR_SELECTED_NAME);
		}
		
		// In the iTweenStop callback, the content jumps by itemOffset and each loaded item by the
		// opposite amount, then Move tweens the content back to x 0 to animate the slide.
		SystemManager.Instance.iTweenStop (content, () => {
			
			content.transform.Translate(this.itemOffset);
			for (var i = 0; i < this._activeContent.Count; i++) {
				
				if (this._activeContent[i] == null) {
					continue;
				}
				
				this._activeContent[i].transform.Translate(-itemOffset);
			}
			
			this.MovingStart();
			this.Move();
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_SWIPE, ESOUND_TYPE.FX);
		});
	}
  
  protected virtual void MoveRight () {
		
		if (this._size == 0) {
			return;
		}
		
		if (this.indicator != null) {
		this._indicators[this.CurrentIndex].SetSprite(this._INDICATOR_UNSELECTED_NAME);
		}
		// Steps back with wraparound: with 3 items, index 0 goes to 2.
		this.CurrentIndex        = this.CurrentIndex == 0 ? this._size - 1 : this.CurrentIndex - 1;
		if (this.indicator != null) {
		this._indicators[this.CurrentIndex].SetSprite(this._INDICATOR_SELECTED_NAME);
		}
		
		SystemManager.Instance.iTweenStop (content, () => {
			
			content.transform.Translate(-this.itemOffset);
			for (var i = 0; i < this._activeContent.Count; i++) {
				
				if (this._activeContent[i] == null) {
					continue;
				}
				
				this._activeContent[i].transform.Translate(this.itemOffset);
			}
			
			this.MovingStart();
			this.Move();
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_SWIPE, ESOUND_TYPE.FX);


		});
	}
  
  protected virtual void HandleRelease (ReleaseData data) {

		// A release outside a drag does nothing; otherwise the drag ends and the content settles
		// back to local x 0.
		if (!this._processing) {
			return;
		}
		
		this._processing = false;
		SystemManager.Instance.iTweenStop (content, () => {
			this.Move ();
		});
	}
	
	protected void Move () {

		// Tweens the content to local x 0 in 0.4 s; on completion iTween calls MovingComplete by
		// name on this object, so overrides receive it.
		iTween.MoveTo(
			this.content,
			iTween.Hash (
				"x", 0,
				"islocal", true,
				"time", 0.4F,
				"oncomplete", "MovingComplete",
				"oncompletetarget", this.gameObject
		));
	}
  
  protected virtual void HandleMove (MoveData data) {
    
  	if (!this._processing) {
  		return;
  	}
  	
  		iTween.Stop(this.content);
  		// Only horizontal drag movement is applied, in world units.
  		this.content.transform.Translate(data.CurrentWorldPos.x - data.PreviousWorldPos.x, 0, 0);
  	}
  
  private void HandleSwipe (SwipeData data) {

  	// Swipes reported while still moving are ignored, so only a finished gesture changes the
  	// index; a left swipe advances and a right swipe goes back.
  	if (data.OnMoving || !this._processing) {
  		return;
  	}
  	
  	switch (data.Direction) {
  		case EDIRECTION.LEFT:
  			this.MoveLeft ();
  			break;
  		case EDIRECTION.RIGHT:
  			this.MoveRight ();
  			break;
  	}
  }
}

/*
 * Keeps a map mascot parked at the authored map spot nearest the camera on the x axis, moving it
 * one neighbouring spot at a time with a tween, but only while it is off screen. A tap toggles tip
 * mode: the mascot tweens toward the camera, scales and tilts, and a balloon shows localized tip
 * text with a voice cue. A second toggle undoes all of this. The _animating flag blocks further
 * toggles until the rotate tween's completion calls StopAnimating. On the first map visit a
 * coroutine waits for the intro to finish, then opens a welcome tip without sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DorraviaMapTips : MonoBehaviour
{
    private const string _IDLE_ANIMATION = "Idle";
    /// <summary>
    /// Durations and delays below are in seconds, as iTween takes them.
    /// </summary>
    private const float _CHANGE_POSITION_TIME = 1f;
    private const float _CHANGE_POSITION_DELAY = 0.4f;
    private const float _SHOW_HIDE_TIP_TIME = 0.4f;
    private const float _SHOW_TIP_SCALE = 0.8f;
    private const float _SHOW_TIP_ROTATION = -15f;
    /// <summary>
    /// Every stored map spot and the tip pose use this z, so tweens only ever change x and y.
    /// </summary>
    private const float _DORRAVIA_Z_DEPTH = -10f;
    private const int _WELCOME_TIP_TEXT = 20500;

    private enum EBICA_ANIMS
    {
        IDLE = 0
    }

    // DORRAVIA POSITION IN THE SCENE
    public GameObject dorravia;
    public GameObject shadow;
    public GameObject dorraviaShadow;
    // BALLOON STUFF
    public AnimatedUI balloon;
    public tk2dTextMesh balloonText;

    public List<GameObject> mapPositions;

    // TIPS IDs
    private readonly int[] _TIP_IDS = new int[] {20501, 20502, 20503, 20504, 20505, 20506, 20507, 20508, 20509, 20510, 20511, 20512, 20513, 20514, 20515, 20516, 20517, 20518, 20519, 20520, 20521, 20522, 20523, 20524};

    /// <summary>
    /// Shifts the visibility test point toward the camera, so the mascot counts as visible until
    /// almost all of it has left the screen. For example, mascot x 10 with camera x 0 gives a test
    /// point at x 9.2.
    /// </summary>
    private readonly Vector3 _DORRAVIA_SIZE_POSITION = new Vector3(.8f, 0, 0);

    /// <summary>
    /// Kept so SetCurrentText can apply the same tip again after a language change.
    /// </summary>
    private int _currentId;

    private int _closestPositionIndex;
    private bool _isShowingTip;
    /// <summary>
    /// Set when a toggle starts its tweens and cleared by StopAnimating; both ToggleTip overloads
    /// ignore calls while it is set.
    /// </summary>
    private bool _animating;
    private bool _updatePosition;
    private bool _isVisible;

    private float _initScale;
    private float _initRot;
    private float _closestDistance;

    private BoxCollider2D _collider;

    private List<Vector3> _mapPositions;
    private Transform _camTransform;
    private Transform _dorraviaTransform;

    private tk2dSpriteAnimator _animator;

    void Awake()
    {
        // The starting scale and rotation are cached so that hiding a tip can restore them; the x
        // scale is used for both axes.
        _dorraviaTransform = dorravia.transform;
        _initScale = _dorraviaTransform.localScale.x;
        _initRot = _dorraviaTransform.localEulerAngles.z;

        _collider = dorravia.GetComponent<BoxCollider2D>();

        _animator = GetComponent<tk2dSpriteAnimator>();

        _camTransform = SystemManager.Instance.mainCamera.transform;

        _mapPositions = new List<Vector3>();

        for(int i = 0 ; i < mapPositions.Count ; i++)
        {
            // Marker positions are copied once with a fixed z and the markers are then hidden, so
            // moving a marker later has no effect.
            _mapPositions.Add(new Vector3(mapPositions[i].transform.position.x, mapPositions[i].transform.position.y, _DORRAVIA_Z_DEPTH));
            mapPositions[i].gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Spots farther than 1000 units from the camera are never chosen; if none is closer, index
        // 0 is used. An empty list makes the next indexing throw.
        _closestDistance = 1000f;
    
        for(int i = 0 ; i < _mapPositions.Count ; i++)
        {
            float dist = Mathf.Abs(_camTransform.position.x - _mapPositions[i].x);

            if(dist < _closestDistance)
            {
                _closestDistance = dist;
                _closestPositionIndex = i;
            }
        }

        // The first placement snaps into place with no tween.
        dorravia.transform.position = _mapPositions[_closestPositionIndex];

        _isVisible = true;
        _updatePosition = false;

        balloon.gameObject.SetActive(false);

        if (PlayerData.FirstMapVisit)
            StartCoroutine(WaitForMapAnimationEnd());
    }

    void Update()
    {
        // Update Dorravia position.
        Vector3 currDorravia = _dorraviaTransform.position;

        if (_dorraviaTransform.position.x > _camTransform.position.x)
            currDorravia -= _DORRAVIA_SIZE_POSITION;
        else
            currDorravia += _DORRAVIA_SIZE_POSITION;

        Vector3 viewportPoint = SystemManager.Instance.mainCamera.ScreenCamera.WorldToViewportPoint(currDorravia);
        // Viewport x and y run from 0 to 1 on screen, and z > 0 means the point is in front of the
        // camera.
        if (viewportPoint.x > 0 && viewportPoint.x < 1 && viewportPoint.y > 0 && viewportPoint.y < 1 && viewportPoint.z > 0)
            _isVisible = true;
        else
            _isVisible = false;

        // A visible mascot never relocates, so it does not jump while the player can see it.
        if (_isVisible)
            return;

        _updatePosition = false;

        // Recomputed every frame because the camera has moved.
        _closestDistance = Mathf.Abs(_camTransform.position.x - _mapPositions[_closestPositionIndex].x);

        if(_closestPositionIndex < _mapPositions.Count - 1)
        {
            if(Mathf.Abs(_camTransform.position.x - _mapPositions[_closestPositionIndex+1].x) < _closestDistance)
            {
                _updatePosition = true;
                _closestPositionIndex++;
            }
        }

        // This check compares against the distance before any increment, so it cannot undo a step
        // just taken; the index moves at most one spot per frame. Example: camera x 12, spots at
        // 0, 10 and 20, index 0: 10 is 2 away, which beats 12, so the index becomes 1 and then
        // stays there.
        if(_closestPositionIndex > 0)
        {
            if(Mathf.Abs(_camTransform.position.x - _mapPositions[_closestPositionIndex-1].x) < _closestDistance)
            {
                _updatePosition = true;
                _closestPositionIndex--;
            }
        }
        
        if(_updatePosition)
        {
            iTween.MoveTo(dorravia, iTween.Hash("x", _mapPositions[_closestPositionIndex].x, "y", _mapPositions[_closestPositionIndex].y,
                                            "delay", _CHANGE_POSITION_DELAY, "time", _CHANGE_POSITION_TIME, "easetype", iTween.EaseType.easeInOutCubic,
                                            "islocal", true));
            _updatePosition = false;
        }
    }

    void OnEnable()
    {
        // Subscriptions here are removed in OnDisable, so each enable adds exactly one handler.
        LanguageManager.LanguageChanged += SetCurrentText;
        Loader.EventStartLoading += DisableObject;
    }

    void OnDisable()
    {
        LanguageManager.LanguageChanged -= SetCurrentText;
        Loader.EventStartLoading -= DisableObject;

        // Disabling leaves no balloon showing and the mascot tappable, so the next toggle opens a
        // tip.
        balloon.gameObject.SetActive(false);

        _collider.enabled = true;
        _isShowingTip = false;
        _animating = false;
    }

    public void ToggleTip()
    {
        if(_animating)
            return;

        // When a tip is being hidden the id is not used, so index 0 only satisfies the call.
        int index = !_isShowingTip ? Random.Range(0, _TIP_IDS.Length) : 0;

        ToggleTip(_TIP_IDS[index]);
    }

    public void ToggleTip(int id, bool playSound = true)
    {
        if (_animating)
            return;

        if (_isShowingTip)
        {
            _isVisible = true;
            iTween.MoveTo(dorravia, iTween.Hash("x", _mapPositions[_closestPositionIndex].x, "y", _mapPositions[_closestPositionIndex].y, "time", _SHOW_HIDE_TIP_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.ScaleTo(dorravia, iTween.Hash("x", _initScale, "y", _initScale, "time", _SHOW_HIDE_TIP_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.RotateTo(dorravia, iTween.Hash("z", _initRot, "time", _SHOW_HIDE_TIP_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true, "oncomplete", "StopAnimating", "oncompletetarget", gameObject));

            _collider.enabled = true;

            balloon.AnimatedUIExit(true);
        }
        else
        {
            shadow.gameObject.SetActive(false);

            // Example: a camera at (3, 2) gives a target of (-2, -3), below and to the left of the
            // view centre, at mascot depth.
            Vector3 newPos = _camTransform.position - new Vector3(5, 5, 0f);
            newPos.z = _DORRAVIA_Z_DEPTH;

            iTween.MoveTo(dorravia, iTween.Hash("position", newPos, "time", _SHOW_HIDE_TIP_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.ScaleTo(dorravia, iTween.Hash("x", _SHOW_TIP_SCALE, "y", _SHOW_TIP_SCALE, "time", _SHOW_HIDE_TIP_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true));
            iTween.RotateTo(dorravia, iTween.Hash("z", _SHOW_TIP_ROTATION, "time", _SHOW_HIDE_TIP_TIME, "easetype", iTween.EaseType.easeInOutCubic, "islocal", true, "oncomplete", "StopAnimating", "oncompletetarget", gameObject));

            // The collider stays off while a tip is shown, so taps on the mascot cannot toggle it
            // in this state.
            _collider.enabled = false;
            balloon.gameObject.SetActive(true);

            _currentId = id;

			SetCurrentText();

            if(playSound)
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_HEY, ESOUND_TYPE.FX);
        }

        // Flipped after either branch starts its tweens; StopAnimating reads the new value.
        _isShowingTip = !_isShowingTip;
        _animating = true;
    }
	
	public void HideBallonComplete()
	{
        // The balloon's scale is reset to one before it is hidden, so the next time it opens it
        // starts at normal size.
        balloon.transform.localScale = Vector3.one;
        balloon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs from the rotate tween's oncomplete in ToggleTip; the shadow comes back only after a
    /// hide has finished.
    /// </summary>
    void StopAnimating()
    {
        _animating = false;

        if(!_isShowingTip)
            shadow.gameObject.SetActive(true);
    }

    void SetCurrentText()
    {
        SmashTime_LanguageManager.GetInstance().SetText(_currentId, balloonText);
    }

    IEnumerator WaitForMapAnimationEnd()
    {
    	MapMenu mapMenu = MenuManager.Instance.mapMenu;

    	// Waits until the intro animation is over and the first-visit flag has been cleared.
    	while (mapMenu.OnIntroAnimation || PlayerData.FirstMapVisit)
			yield return null;

        // The welcome tip opens silently because playSound is false.
        ToggleTip(_WELCOME_TIP_TEXT, false);
    }

    void DisableObject()
    {
        // Subscribed to Loader.EventStartLoading, so the mascot is turned off when loading starts,
        // and OnDisable resets it.
        gameObject.SetActive(false);
    }

    /*
     *  ANIMATION FUNCTIONS
     */

    void PlayAnimation(EBICA_ANIMS anim)
    {
        // Clears any completion callback left by an earlier animation before the new one starts.
        _animator.AnimationCompleted = null;
        switch (anim)
        {
            case EBICA_ANIMS.IDLE:
                {
                    IdleAnimation();
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /*
     *  START IDLE ANIMATION
     */

    private void IdleAnimation()
    {
        _animator.Play(_IDLE_ANIMATION);

        // Bobs this object, not the mascot, up by 0.2 and back, while the shadow shrinks and grows
        // in step with the same 0.4 s ping-pong timing.
        iTween.MoveBy(this.gameObject, iTween.Hash(
            "y", 0.2f,
            "time", 0.4f,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.easeInOutQuad));

        iTween.ScaleTo(dorraviaShadow, iTween.Hash(
            "x", 0.3f,
            "y", 0.3f,
            "time", 0.4f,
            "looptype", iTween.LoopType.pingPong,
            "easetype", iTween.EaseType.easeInOutQuad));
    }
}

/*
 * Drives a UI element through three configurable phases: a start animation when it is enabled, a
 * press and release reaction, and an exit when it is clicked or asked to leave. The element can be
 * moved, scaled, rotated, recoloured, have Animation clips played, have messages sent, or have
 * objects switched on and off. ResetData captures the original transform and colours, and every
 * phase animates away from and back to those values. Each phase stops the coroutines in one shared
 * list before adding its own, so phases interrupt each other cleanly. Messages sent from the phase
 * callbacks carry arguments decoded by Deserialize, which reads the pipe-separated strings that
 * Serialize writes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Every setting is a public field, grouped by the prefix of the phase that reads it: start, press
/// or exit.
/// </summary>
public class AnimatedUI : MonoBehaviour
{
  public EUI_SOUND uiSound;
  
  //the start variables
  public ESTART_ANIMATION startAnimation;
  /// <summary>
  /// Duration in seconds of the start tween, passed as totalTime to the chosen coroutine.
  /// </summary>
  public float startTime = 0.8f;
  /// <summary>
  /// Wait before the start tween begins. AnimatedUIStart(false) replaces it with 0, and a zero
  /// delay makes the move, scale and rotation coroutines compute an elapsed time instead of
  /// snapping to the start value.
  /// </summary>
  public float startDelay;
  /// <summary>
  /// Delay used only for Animation clips started by the start phase, whether as the main ANIMATION
  /// mode or as the extra clip from startUnityAnimation.
  /// </summary>
  public float startAnimationDelay;
  /// <summary>
  /// Multiplies _originalScale to give the first frame of the SCALE start. The default 0 makes the
  /// element grow from nothing to its original size.
  /// </summary>
  public float startScale;          
  /// <summary>
  /// Euler offset added to the original rotation. With startRotateTo true the element turns from
  /// the original rotation to original + offset. That end pose is also the base the press and exit
  /// rotations start from.
  /// </summary>
  public Vector3 startRotation = Vector3.zero;
  /// <summary>
  /// With startMoveTo false (the default) the element is placed at original + startMove and slides
  /// back to the original position. With startMoveTo true it slides from the original position out
  /// to the offset.
  /// </summary>
  public Vector2 startMove = new Vector2(0, -1.2f);
  /// <summary>
  /// Tint applied at once by SetColors and then faded back to the cached colours. The default alpha
  /// of 0 makes the element fade in.
  /// </summary>
  public Color startColor = new Color(1, 1, 1, 0);    
  /// <summary>
  /// When false, every child MeshRenderer is disabled until VisableCallback turns them back on as
  /// the first tween begins.
  /// </summary>
  public bool startVisible = true;
  /// <summary>
  /// When false, OnEnable only resets the element and waits for an explicit AnimatedUIStart call.
  /// </summary>
  public bool startOnEnable = true;
  /// <summary>
  /// Also plays startAnimationName alongside a non-ANIMATION start tween. That extra clip gets no
  /// callbacks.
  /// </summary>
  public bool startUnityAnimation;  
  public bool startRotateTo = true;    
  public bool startMoveTo;
  public EEASE_TYPE startEaseType;
  /// <summary>
  /// Target and method that receive a SendMessage once the start phase ends. The argument is built
  /// by Deserialize from startTypeParamenter, startParamenter and startObjectParamenter.
  /// </summary>
  public GameObject startObject;
  public string startMethodName;
  /// <summary>
  /// The startPre* fields mirror the start* message fields, but their message is sent when the
  /// start tween begins, after its delay.
  /// </summary>
  public GameObject startPreObject;
  /// <summary>
  /// Type names are compared with typeof(X).ToString(), so they must be full names such as
  /// "System.Single" or "UnityEngine.Vector3".
  /// </summary>
  public string startPreTypeParamenter;
  public string startTypeParamenter;
  public string startPreMethodName;
  public string startPreParamenter;
  public string startParamenter;
  public GameObject startPreObjectParamenter;
  public GameObject startObjectParamenter;  
  public string startAnimationName = string.Empty;
  
  //the press variables
  public EPRESS_ANIMATION pressAnimation;
  /// <summary>
  /// Duration of the press tween. The release runs most tweens in pressTime / 2, for example 0.05 s
  /// with the default 0.1.
  /// </summary>
  public float pressTime = 0.1f;
  public float pressColorTime = 0.1f;
  /// <summary>
  /// Factor applied to the x and y of _originalScale for SCALE and SCALE_COLOR presses.
  /// </summary>
  public float pressScale = 0.9f;
  public Vector3 pressRotation = Vector3.zero;
  /// <summary>
  /// When true the press turns from the start end pose by pressRotation, and the release turns
  /// back. When false the two directions are swapped.
  /// </summary>
  public bool pressRotateTo = true;
  public bool pressMoveTo;
  /// <summary>
  /// Passed to StopAnimations on press and release to decide whether a playing Animation is stopped
  /// as well.
  /// </summary>
  public bool pressStopAnimation = true;
  public Vector2 pressMove = new Vector2(0, -1.2f);
  /// <summary>
  /// Tint multiplied onto the cached colours while the element is pressed.
  /// </summary>
  public Color pressColor = new Color(0.5f, 0.5f, 0.5f, 1f);
  /// <summary>
  /// Used only by NEW_OBJ: the pressed and unpressed objects are swapped, and pressContent is
  /// nudged 0.05 down while pressed.
  /// </summary>
  public GameObject pressObjPressed;
  public GameObject pressObjUnpressed;
  public Transform pressContent;
  public EEASE_TYPE pressEaseType;
  /// <summary>
  /// Ease for the colour half of SCALE_COLOR and MOVE_COLOR. A plain COLOR press uses pressEaseType
  /// instead.
  /// </summary>
  public EEASE_TYPE pressColorEase;

  //the exit variables
  public EEXIT_ANIMATION exitAnimation;
  public EEASE_TYPE exitEaseType;
  /// <summary>
  /// When true, ClickCallback deactivates this GameObject at the end of the exit.
  /// </summary>
  public bool exitDisable;
  /// <summary>
  /// Only with this set and an exit mode chosen does Start subscribe AnimatedUIClicked to the click
  /// event.
  /// </summary>
  public bool exitClickable;
  public float exitTime = 0.8f;
  public float exitDelay;
  public float exitAnimationDelay;
  /// <summary>
  /// Factor on the x and y of _originalScale that the SCALE exit shrinks or grows to.
  /// </summary>
  public float exitScale;
  public Vector3 exitRotation = Vector3.zero;          
  /// <summary>
  /// Exit offset from the original position. An axis left at 0 keeps the element's current
  /// coordinate instead of snapping to the original one.
  /// </summary>
  public Vector2 exitMove = new Vector2(0, 1);
  public bool exitRotateTo = true;
  /// <summary>
  /// When true the element moves from the original position out to the offset. When false it comes
  /// in from the offset to the original position.
  /// </summary>
  public bool exitMoveTo = true;
  public bool exitUnityAnimation;
  /// <summary>
  /// Tint the COLOR exit fades to, multiplied onto the cached colours. The default alpha of 0 fades
  /// the element out.
  /// </summary>
  public Color exitColor = new Color(1,1,1,0);
  public bool exitStopAnimation = true;
  public string exitAnimationName = string.Empty;
  /// <summary>
  /// Direction the ACTIVATE_OBJ exit steps through exitActivateObjs: forward when true, backward
  /// when false, wrapping at both ends.
  /// </summary>
  public bool exitActivateNext = true;
  /// <summary>
  /// Treated as a ring of which one object is shown at a time. OnEnable shows the first non-null
  /// entry.
  /// </summary>
  public GameObject[] exitActivateObjs;
  /// <summary>
  /// The exit message targets are only used when the exit came from a click, because AnimatedUIExit
  /// passes invokeClicks into the callbacks.
  /// </summary>
  public GameObject exitObject;
  public string exitMethodName;
  public GameObject exitPreObject;
  public string exitPreMethodName;
  public string exitPreTypeParamenter;
  public string exitTypeParamenter;
  public string exitPreParamenter;
  public string exitParamenter;
  public GameObject exitPreObjectParamenter;
  public GameObject exitObjectParamenter;

  /// <summary>
  /// May be null. Stop calls check for that, but AnimationCoroutine uses it directly, so a
  /// non-empty clip name needs an Animation component on this object.
  /// </summary>
  public Animation CacheAnimation { get; private set; }
  /// <summary>
  /// Phase currently running. Each finishing coroutine sets it back to NONE.
  /// </summary>
  public EANIMATION_TYPE CurrentAnimation { get; private set; }

  /// <summary>
  /// Transparent black used as a marker meaning "the cached original colours". SetColor restores
  /// the cache for it, and ColorCoroutine substitutes the real current or cached colour. This means
  /// this exact colour cannot be requested as a tint.
  /// </summary>
  private readonly Color _refColor = new Color(0, 0, 0, 0);

  /// <summary>
  /// MeshFilter on this object. All colour work reads the sprite, text mesh or vertex colours
  /// through it, so colour modes need one.
  /// </summary>
  private MeshFilter _cacheMesh;
  private MeshFilter[] _cacheMeshes;
  /// <summary>
  /// Baseline colours that tints multiply. It holds one entry for a tk2dBaseSprite or tk2dTextMesh,
  /// one per vertex for a plain mesh, and stays empty until a colour mode or SetColors fills it.
  /// </summary>
  private Color[] _cacheColors;
  private Transform _cacheTransform;
  /// <summary>
  /// Pose captured by ResetData that every phase animates from or back to. _originalTextPosition is
  /// the pressContent position.
  /// </summary>
  private Vector3 _originalPosition, _originalTextPosition, _originalRotation, _originalScale;
  /// <summary>
  /// Coroutines of the current phase, kept as IEnumerators so StopCoroutine can stop exactly these
  /// before the next phase adds its own.
  /// </summary>
  private List<IEnumerator> _coroutines;
  private bool _init;
  /// <summary>
  /// Set while a click-triggered exit runs, and blocks press, release and further clicks. It is
  /// cleared by ClickCallback, StopAnimations or a new OnEnable.
  /// </summary>
  private bool _clicked;
  
  /// <summary>
  /// Needs a tk2dUIItem on the same object whenever a press mode or a clickable exit is set.
  /// Handlers are added once here and never removed.
  /// </summary>
  void Start()
  {
    tk2dUIItem cacheItem = GetComponent<tk2dUIItem>();
    
    if (pressAnimation != EPRESS_ANIMATION.NA)
    {
      cacheItem.OnDown += AnimatedUIPressed;
      cacheItem.OnUp += AnimatedUIReleased;
    }

    if (exitAnimation != EEXIT_ANIMATION.NA && exitClickable)
      cacheItem.OnClick += AnimatedUIClicked;
  }

  /// <summary>
  /// Init captures the original pose the first time the element is enabled. Later enables keep
  /// those values unless ResetData is called again.
  /// </summary>
  void OnEnable()
  {
    if (!_init)
      Init();
    
    _clicked = false;
    // With no start mode, none of the resets below run and the element keeps whatever pose it was
    // disabled in.
    if (startAnimation == ESTART_ANIMATION.NA)
      return;
    
    //reset transform
    switch (exitAnimation)
    {
      case EEXIT_ANIMATION.MOVE:
        _cacheTransform.localPosition = _originalPosition;
        break;
      case EEXIT_ANIMATION.COLOR:
        _cacheTransform.localScale = _originalScale;
        SetColors(_refColor, true);
        break;
      case EEXIT_ANIMATION.SCALE:
        _cacheTransform.localScale = _originalScale;
        break;
      case EEXIT_ANIMATION.ROTATION:
        _cacheTransform.localRotation = Quaternion.Euler(_originalRotation);
        break;

      case EEXIT_ANIMATION.ACTIVATE_OBJ:
        // Turns every listed object off, then the second loop turns on only the first non-null
        // one. For example, [null, A, B] ends with just A active.
        for (int index = 0; index < exitActivateObjs.Length; ++index)
        {
          if (exitActivateObjs[index] == null)
            continue;
          exitActivateObjs[index].SetActive(false);
        }
        for (int index = 0; index < exitActivateObjs.Length; ++index)
        {
          if (exitActivateObjs[index] == null)
            continue;
          exitActivateObjs[index].SetActive(true);
          break;
        }
        break;
    }

    //reset content
    switch (pressAnimation)
    {
      case EPRESS_ANIMATION.NEW_OBJ:
        pressContent.localPosition = _originalTextPosition;
        pressObjUnpressed.SetActive(true);
        pressObjPressed.SetActive(false);
        break;
      case EPRESS_ANIMATION.COLOR:
        SetColors(_refColor, true);
        break;
      case EPRESS_ANIMATION.SCALE:
        _cacheTransform.localScale = _originalScale;
        break;
      case EPRESS_ANIMATION.SCALE_COLOR:
        _cacheTransform.localScale = _originalScale;
        SetColors(_refColor, true);
        break;
      case EPRESS_ANIMATION.ROTATION:
        _cacheTransform.localRotation = Quaternion.Euler(_originalRotation);
        break;
      case EPRESS_ANIMATION.MOVE:
        _cacheTransform.localPosition = _originalPosition;
        break;
      case EPRESS_ANIMATION.MOVE_COLOR:
        _cacheTransform.localPosition = _originalPosition;
        SetColors(_refColor, true);
        break;
    }

    if (startOnEnable) AnimatedUIStart();
    else
    {
      // Clears leftover coroutines and, if startVisible is false, hides the renderers so nothing
      // shows until AnimatedUIStart runs.
      StopAnimations();

      if (startVisible) return;
      MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
      for (int index = 0; index < renderers.Length; ++index)
        renderers[index].enabled = false;
    }
  }

  /// <summary>
  /// Turns a stored string into a message argument according to a type name from
  /// typeof(X).ToString(). A null or empty type returns null. The scalar types fall back to 0 or
  /// false when parsing fails.
  /// </summary>
  public static object Deserialize(string type, string obj, GameObject parameter)
  {
    if (string.IsNullOrEmpty(type))
      return null;
    if (type.Equals(typeof(int).ToString()))
    {
      int result;
      result = int.TryParse(obj, out result) ? result : 0;
      return result;
    }
    if (type.Equals(typeof(long).ToString()))
    {
      long result;
      result = long.TryParse(obj, out result) ? result : 0;
      return result;
    }
    if (type.Equals(typeof(float).ToString()))
    {
      float result;
      // Invariant culture, so "0.5" parses the same under any system locale.
      result = float.TryParse(obj, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0f;
      return result;
    }
    if (type.Equals(typeof(double).ToString()))
    {
      double result;
      result = double.TryParse(obj, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0.0d;
      return result;
    }
    if (type.Equals(typeof(bool).ToString()))
    {
      bool result;
      // Only text that bool.TryParse accepts as true gives true. Everything else, including
      // unparsable text, gives false.
      result = bool.TryParse(obj, out result) && result;
      return result;
    }
    if (type.Equals(typeof(Color).ToString()))
    {
      // Expects exactly four invariant-culture parts, for example "1|0.5|0|1" → Color(1, 0.5, 0,
      // 1). Any other part count gives white. A part that is not a number makes float.Parse throw
      // rather than fall back.
      string[] temp = obj.Split('|');
      return temp.Length == 4 ? new Color(float.Parse(temp[0], CultureInfo.InvariantCulture), float.Parse(temp[1], CultureInfo.InvariantCulture), float.Parse(temp[2], CultureInfo.InvariantCulture), float.Parse(temp[3], CultureInfo.InvariantCulture)) : Color.white;
    }
    if (type.Equals(typeof(Vector2).ToString()))
    {
      string[] temp = obj.Split('|');
      return temp.Length == 2
        ? new Vector2(float.Parse(temp[0], CultureInfo.InvariantCulture), float.Parse(temp[1], CultureInfo.InvariantCulture)) : Vector2.one;
    }
    if (type.Equals(typeof(Vector3).ToString()))
    {
      string[] temp = obj.Split('|');
      return temp.Length == 3
        ? new Vector3(float.Parse(temp[0], CultureInfo.InvariantCulture), float.Parse(temp[1], CultureInfo.InvariantCulture), float.Parse(temp[2], CultureInfo.InvariantCulture)) : Vector3.one;
    }
    // The GameObject argument travels in the separate parameter field, so the obj string is
    // ignored here.
    if (type.Equals(typeof(GameObject).ToString()))
      return parameter;

    Debug.LogWarning("WARNING WARNING!!! Wrong serialization");
    return null;
  }

  /// <summary>
  /// Inverse of Deserialize. Colours and vectors become '|'-separated invariant-culture numbers,
  /// for example Vector2(1, -1.2) → "1|-1.2".
  /// </summary>
  public static string Serialize(string type, object obj)
  {
    if (type.Equals(typeof(Color).ToString()))
    {
      Color color = (Color) obj;
      return color.r.ToString(CultureInfo.InvariantCulture) + "|" + color.g.ToString(CultureInfo.InvariantCulture) + "|" + color.b.ToString(CultureInfo.InvariantCulture) + "|" + color.a.ToString(CultureInfo.InvariantCulture);
    }
    if (type.Equals(typeof(Vector2).ToString()))
    {
      Vector2 vector2 = (Vector2) obj;
      return vector2.x.ToString(CultureInfo.InvariantCulture) + "|" + vector2.y.ToString(CultureInfo.InvariantCulture);
    }
    if (type.Equals(typeof(Vector3).ToString()))
    {
      Vector3 vector3 = (Vector3) obj;
      return vector3.x.ToString(CultureInfo.InvariantCulture) + "|" + vector3.y.ToString(CultureInfo.InvariantCulture) + "|" + vector3.z.ToString(CultureInfo.InvariantCulture);
    }
    // GameObject arguments are not stored as text, matching Deserialize, which takes them from its
    // parameter argument.
    if (type.Equals(typeof(GameObject).ToString()))
      return string.Empty;

    // Other values fall back to their ToString text, and a null obj gives the empty string.
    return obj + string.Empty;
  }

  
  private void Init()
  {
    if (_init)
      return;
    ResetData();
  }

  /// <summary>
  /// Public so the current transform can be recaptured as the new original pose after the element
  /// has been moved or resized.
  /// </summary>
  public void ResetData()
  {
    _cacheMesh = GetComponent<MeshFilter>();
    _cacheMeshes = GetComponentsInChildren<MeshFilter>(true); 
    _cacheTransform = transform;
    _originalPosition = _cacheTransform.localPosition;
    _originalRotation = _cacheTransform.localRotation.eulerAngles;
    _originalScale = _cacheTransform.localScale;
    _coroutines = new List<IEnumerator>();
    CacheAnimation = GetComponent<Animation>();
    // Stays empty unless a phase below uses colour, in which case SetColors fills it lazily on
    // first use.
    _cacheColors = new Color[0];
    if (pressContent != null)
      _originalTextPosition = pressContent.localPosition;

    _clicked = false;
    _init = true;

    // Colours are only captured when some start, press or exit mode works with colour.
    if (exitAnimation != EEXIT_ANIMATION.COLOR && pressAnimation != EPRESS_ANIMATION.COLOR && 
      pressAnimation != EPRESS_ANIMATION.MOVE_COLOR && pressAnimation != EPRESS_ANIMATION.SCALE_COLOR && startAnimation != ESTART_ANIMATION.COLOR)
      return;

    // Prefers the sprite colour, then the text mesh colour, and otherwise falls back to per-vertex
    // colours.
    tk2dBaseSprite sprite = _cacheMesh.GetComponent<tk2dBaseSprite>();
    tk2dTextMesh text = _cacheMesh.GetComponent<tk2dTextMesh>();
    if (sprite != null)
      _cacheColors = new Color[] { sprite.color };
    else if (text != null)
      _cacheColors = new Color[] {text.color};
    else
    {
      // Vertices without a colour default to white, and the full array is written back so the mesh
      // has colours to tint. For example, a 4-vertex mesh with no colours becomes four white
      // vertices.
      Color32[] cacheColor = new Color32[_cacheMesh.mesh.vertexCount];
      _cacheColors = new Color[cacheColor.Length];
      for (int index = 0; index < _cacheMesh.mesh.vertexCount; ++index)
      {
        cacheColor[index] = index < _cacheMesh.mesh.colors32.Length
          ? _cacheMesh.mesh.colors32[index]
          : (Color32)Color.white;
        _cacheColors[index] = cacheColor[index];
      }
      _cacheMesh.mesh.colors32 = cacheColor;
    }
  }

  /// <summary>
  /// Common reset before a new phase. It stops the stored coroutines and, if asked, a playing
  /// Animation, then clears the click flag and the phase state.
  /// </summary>
  public void StopAnimations(bool stopAnimation = true)
  {
    if (_coroutines != null)
    {
      for (int index = 0; index < _coroutines.Count; ++index)
        StopCoroutine(_coroutines[index]);
      _coroutines.Clear();
    }
    if (stopAnimation && CacheAnimation != null && CacheAnimation.isPlaying)
      CacheAnimation.Stop();
    _clicked = false;
    CurrentAnimation = EANIMATION_TYPE.NONE;
  }

  /// <summary>
  /// delay false skips startDelay and startAnimationDelay, so the tween starts on the next frame.
  /// </summary>
  public void AnimatedUIStart(bool delay = true)
  {
    StopAnimations();
    
    if (startAnimation != ESTART_ANIMATION.NA && !startVisible)
    {
      MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
      for (int index = 0; index < renderers.Length; ++index)
        renderers[index].enabled = false;
    }
    
    switch (startAnimation)
    {      
      case ESTART_ANIMATION.SCALE:
        // Snaps to the first frame, for example zero size with startScale 0, then tweens to the
        // original scale.
        _cacheTransform.localScale = _originalScale * startScale;
        _coroutines.Add(ScaleCoroutine(startEaseType, _cacheTransform.localScale, _originalScale, startTime,
          delay ? startDelay : 0, PreStartCallback, AfterStartCallback));
        break;
      
      case ESTART_ANIMATION.MOVE:
        // The transform is placed at the tween's start first. For example, with an original
        // position of (0,0), startMove (0,-1.2) and startMoveTo false, the element appears at
        // (0,-1.2) and moves to (0,0).
        _cacheTransform.localPosition = startMoveTo ? _originalPosition : _originalPosition + new Vector3(startMove.x, startMove.y);
        _coroutines.Add(MoveCoroutine(startEaseType, _cacheTransform.localPosition,
          startMoveTo ? _originalPosition + new Vector3(startMove.x, startMove.y) : _originalPosition, startTime,
          delay ? startDelay : 0, PreStartCallback, AfterStartCallback));
        break;
      
      case ESTART_ANIMATION.COLOR:
        // Applies the start tint immediately so the element never shows its normal colour before
        // the fade begins. The goal _refColor resolves to the cached colours.
        SetColors(startColor, true);
        _coroutines.Add(ColorCoroutine(startEaseType, startColor, _refColor, startTime, delay ? startDelay : 0,
          PreStartCallback, AfterStartCallback));
        break;
      
      case ESTART_ANIMATION.ROTATION:
        _cacheTransform.localRotation = Quaternion.Euler(_originalRotation);
        _coroutines.Add(RotationCoroutine(startEaseType, startRotateTo ? _originalRotation : _originalRotation + startRotation,
          startRotateTo ? _originalRotation + startRotation : _originalRotation, startTime, delay ? startDelay : 0, PreStartCallback, AfterStartCallback));
        break;

      case ESTART_ANIMATION.ANIMATION:
        _coroutines.Add(AnimationCoroutine(startAnimationName, delay ? startAnimationDelay : 0, PreStartCallback, AfterStartCallback));
        break;
    }

    // The extra clip gets null callbacks, so only the main tween shows the renderers and sends the
    // start messages.
    if (startAnimation != ESTART_ANIMATION.NA)
    {
      CurrentAnimation = EANIMATION_TYPE.START;

      if (startAnimation != ESTART_ANIMATION.ANIMATION && startUnityAnimation)
        _coroutines.Add(AnimationCoroutine(startAnimationName, delay ? startAnimationDelay : 0, null, null));
    }
    
    // Coroutines are started only after all of them are in the list, so a later StopAnimations can
    // stop every one.
    for (int index = 0; index < _coroutines.Count; ++index)
      StartCoroutine(_coroutines[index]);
  }

  public void AnimatedUIPressed()
  {
    // Presses are ignored during a click-triggered exit, while the object is inactive, and while
    // any enabled non-looping and non-ping-pong clip is playing. A looping idle clip does not
    // block input.
    if (_clicked || !gameObject.activeInHierarchy) return;
    if (CacheAnimation != null && CacheAnimation.isPlaying)
      foreach (AnimationState state in CacheAnimation)
        if (state.enabled && state.clip.wrapMode != WrapMode.Loop && state.clip.wrapMode != WrapMode.PingPong) return;

    // If the start phase is still running, the element snaps to the start's end pose so the press
    // tween begins from rest. For rotation that end pose depends on startRotateTo.
    if (CurrentAnimation == EANIMATION_TYPE.START)
    {
      switch (startAnimation)
      {        
        case ESTART_ANIMATION.SCALE:
          _cacheTransform.localScale = _originalScale;
          break;
        case ESTART_ANIMATION.MOVE:
          _cacheTransform.localPosition = _originalPosition;
          break;
        case ESTART_ANIMATION.COLOR:
          SetColors(_refColor, true);
          break;
        case ESTART_ANIMATION.ROTATION:
          _cacheTransform.localRotation = startRotateTo ? Quaternion.Euler(_originalRotation + startRotation) : Quaternion.Euler(_originalRotation);
          break;
      }
    }

    StopAnimations(pressStopAnimation);

    // The sound is played after the start snap and stop, before the press tween is queued.
    ButtonUISound.PlaySound(uiSound);

    switch (pressAnimation)
    {
      case EPRESS_ANIMATION.NEW_OBJ:
        // NEW_OBJ needs no coroutine: the content is offset and the two objects are swapped at
        // once.
        pressContent.localPosition = _originalTextPosition + new Vector3(0, -0.05f, 0);
        pressObjUnpressed.SetActive(false);
        pressObjPressed.SetActive(true);
        break;
      
      case EPRESS_ANIMATION.COLOR:
        _coroutines.Add(ColorCoroutine(pressEaseType, _refColor, pressColor, pressTime, 0, null, null));
        break;
      
      case EPRESS_ANIMATION.SCALE:
        // Shrinks from the current scale to the original x and y times pressScale. For example,
        // scale 1 with pressScale 0.9 goes to 0.9.
        _coroutines.Add(ScaleCoroutine(pressEaseType, _cacheTransform.localScale, (Vector2)_originalScale * pressScale, pressTime, 0, null, null));
        break;

      case EPRESS_ANIMATION.SCALE_COLOR:
        _coroutines.Add(ScaleCoroutine(pressEaseType, _cacheTransform.localScale, (Vector2)_originalScale * pressScale, pressTime, 0, null, null));
        _coroutines.Add(ColorCoroutine(pressColorEase, _refColor, pressColor, pressTime, 0, null, null));
        break;
      
      case EPRESS_ANIMATION.ROTATION:
        // The base is the rotation the start phase ends at, so press rotations stack on top of any
        // start rotation.
        Vector3 startRot = startRotateTo ? _originalRotation + startRotation : _originalRotation;
        _coroutines.Add(RotationCoroutine(pressEaseType, pressRotateTo ? startRot : startRot + pressRotation, pressRotateTo ? startRot + pressRotation : startRot, pressTime, 0, null, null));
        break;

      case EPRESS_ANIMATION.MOVE:
        // Runs from wherever the element is now to the press offset when pressMoveTo is true, and
        // to the original position otherwise.
        _coroutines.Add(MoveCoroutine(pressEaseType, _cacheTransform.localPosition,
          pressMoveTo ? _originalPosition + new Vector3(pressMove.x, pressMove.y) : _originalPosition,
          pressTime, 0, null, null));
        break;

      case EPRESS_ANIMATION.MOVE_COLOR:
        _coroutines.Add(MoveCoroutine(pressEaseType, _cacheTransform.localPosition,
          pressMoveTo ? _originalPosition + new Vector3(pressMove.x, pressMove.y) : _originalPosition,
          pressTime, 0, null, null));
        _coroutines.Add(ColorCoroutine(pressColorEase, _refColor, pressColor, pressTime, 0, null, null));
        break;
    }

    if (pressAnimation != EPRESS_ANIMATION.NA)
      CurrentAnimation = EANIMATION_TYPE.PRESSED;

    for (int index = 0; index < _coroutines.Count; ++index)
      StartCoroutine(_coroutines[index]);
  }

  public void AnimatedUIReleased()
  {
    // Uses the same guards as AnimatedUIPressed, so a release that was blocked leaves the pressed
    // pose as it is.
    if (!gameObject.activeInHierarchy || _clicked) return;
    if (CacheAnimation != null && CacheAnimation.isPlaying)
      foreach (AnimationState state in CacheAnimation)
        if (state.enabled && state.clip.wrapMode != WrapMode.Loop && state.clip.wrapMode != WrapMode.PingPong) return;
    
    StopAnimations(pressStopAnimation);

    //unpress
    switch (pressAnimation)
    {
      case EPRESS_ANIMATION.NEW_OBJ:
        pressContent.localPosition = _originalTextPosition;
        pressObjUnpressed.SetActive(true);
        pressObjPressed.SetActive(false);
        break;
      
      case EPRESS_ANIMATION.COLOR:
          // Fades from the press tint back to the cached colours in half the press time.
          _coroutines.Add(ColorCoroutine(pressEaseType, pressColor, _refColor, pressTime / 2, 0, null, null));
        break;
      
      case EPRESS_ANIMATION.SCALE:
          // Grows from the current scale back to the original scale, so a press that was cut short
          // still ends at the original size.
          _coroutines.Add(ScaleCoroutine(pressEaseType, _cacheTransform.localScale,
            _originalScale, pressTime / 2, 0, null, null));
        break;

      case EPRESS_ANIMATION.SCALE_COLOR:
        _coroutines.Add(ScaleCoroutine(pressEaseType, _cacheTransform.localScale, _originalScale, pressTime / 2, 0, null, null));
        _coroutines.Add(ColorCoroutine(pressColorEase, pressColor, _refColor, pressTime / 2, 0, null, null));
        break;
      
      case EPRESS_ANIMATION.ROTATION:
        Vector3 startRot = startRotateTo ? _originalRotation + startRotation : _originalRotation;
        // The endpoints are swapped relative to the press, so the element turns back to the start
        // end pose.
        _coroutines.Add(RotationCoroutine(pressEaseType, pressRotateTo ? startRot + pressRotation : startRot,
          pressRotateTo ? startRot : startRot + pressRotation, pressTime / 2, 0, null, null));
        break;

      case EPRESS_ANIMATION.MOVE:
        // The goal mirrors the press goal: the original position when pressMoveTo is true, and the
        // offset otherwise.
        _coroutines.Add(MoveCoroutine(pressEaseType, _cacheTransform.localPosition,
          pressMoveTo ? _originalPosition : _originalPosition + new Vector3(pressMove.x, pressMove.y),
          pressTime, 0, null, null));
        break;

      case EPRESS_ANIMATION.MOVE_COLOR:
        _coroutines.Add(MoveCoroutine(pressEaseType, _cacheTransform.localPosition,
          pressMoveTo ? _originalPosition : _originalPosition + new Vector3(pressMove.x, pressMove.y),
          pressTime, 0, null, null));
      _coroutines.Add(ColorCoroutine(pressColorEase, pressColor, _refColor, pressTime / 2, 0, null, null));
        break;
    }

    if (pressAnimation != EPRESS_ANIMATION.NA)
      CurrentAnimation = EANIMATION_TYPE.RELEASED;

    for (int index = 0; index < _coroutines.Count; ++index)
      StartCoroutine(_coroutines[index]);
  }

  public void AnimatedUIClicked()
  {
    // Needs Init to have run. Setting _clicked before the exit makes CurrentAnimation CLICKED and
    // lets the exit callbacks send their messages.
    if (_clicked || !_init) return;
    if (CacheAnimation != null && CacheAnimation.isPlaying)
      foreach (AnimationState state in CacheAnimation)
        if (state.enabled && state.clip.wrapMode != WrapMode.Loop && state.clip.wrapMode != WrapMode.PingPong) return;
    
    _clicked = true;    
    AnimatedUIExit(true);
  }

  /// <summary>
  /// Can be called directly to leave without a click. With invokeClicks false the exit messages are
  /// skipped, but the renderers are still shown, exitDisable still applies and _clicked is still
  /// cleared at the end.
  /// </summary>
  public void AnimatedUIExit(bool invokeClicks = false)
  {
    if (!gameObject.activeInHierarchy) return;
    // Stops the running coroutines directly rather than through StopAnimations, so _clicked keeps
    // the value AnimatedUIClicked just set.
    for (int index = 0; index < _coroutines.Count; ++index)
      StopCoroutine(_coroutines[index]);
    _coroutines.Clear();

    if (exitStopAnimation && CacheAnimation != null && CacheAnimation.isPlaying)
      CacheAnimation.Stop();

    CurrentAnimation = EANIMATION_TYPE.NONE;

    //reset press part
    switch (pressAnimation)
    {
      case EPRESS_ANIMATION.NEW_OBJ:
        pressContent.localPosition = _originalTextPosition;
        pressObjUnpressed.SetActive(true);
        pressObjPressed.SetActive(false);
        break;
      case EPRESS_ANIMATION.COLOR:
        SetColors(_refColor, true);
        break;
      case EPRESS_ANIMATION.SCALE:
        _cacheTransform.localScale = _originalScale;
        break;
      case EPRESS_ANIMATION.SCALE_COLOR:
        _cacheTransform.localScale = _originalScale;
        SetColors(_refColor, true);
        break;
      case EPRESS_ANIMATION.ROTATION:
        _cacheTransform.localRotation = Quaternion.Euler(_originalRotation);
        break;
      case EPRESS_ANIMATION.MOVE:
        _cacheTransform.localPosition = _originalPosition;
        break;
      case EPRESS_ANIMATION.MOVE_COLOR:
        _cacheTransform.localPosition = _originalPosition;
        SetColors(_refColor, true);
        break;
    }

    // Copied into a local so the callback lambdas capture this call's value.
    bool temp = invokeClicks;
    // Builds the moved-out target and the rest target, each keeping the current coordinate on any
    // axis where exitMove is 0. For example, original (2,3), current (2.5,3) and exitMove (0,1)
    // give originalMove (2.5,4) and originalExitPos (2.5,3).
    Vector3 originalMove = _originalPosition + new Vector3(exitMove.x, exitMove.y);
    originalMove.x = exitMove.x == 0 ? _cacheTransform.localPosition.x : originalMove.x;
    originalMove.y = exitMove.y == 0 ? _cacheTransform.localPosition.y : originalMove.y;
    Vector3 originalExitPos = _originalPosition;
    originalExitPos.x = exitMove.x == 0 ? _cacheTransform.localPosition.x : originalExitPos.x;
    originalExitPos.y = exitMove.y == 0 ? _cacheTransform.localPosition.y : originalExitPos.y;
    switch (exitAnimation)
    {
      case EEXIT_ANIMATION.MOVE:
        // With exitMoveTo true the element leaves from its rest position to the offset. With false
        // it arrives from the offset.
        _coroutines.Add(MoveCoroutine(exitEaseType, exitMoveTo ? originalExitPos : originalMove, 
          exitMoveTo ? originalMove : originalExitPos, exitTime, exitDelay,
          s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;
      
      case EEXIT_ANIMATION.COLOR:
        // Fades from the cached colours to exitColor. The tint multiplies the cache, so the
        // default (1,1,1,0) keeps the hue and only drops the alpha.
        _coroutines.Add(ColorCoroutine(exitEaseType, _refColor, exitColor, exitTime, exitDelay,
          s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;
      
      case EEXIT_ANIMATION.SCALE:
        // Scales from the current size to the original x and y times exitScale. For example,
        // exitScale 0 collapses the element.
        _coroutines.Add(ScaleCoroutine(exitEaseType, _cacheTransform.localScale,
          (Vector3)((Vector2)_originalScale * exitScale), exitTime, exitDelay,
          s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;

      case EEXIT_ANIMATION.ROTATION:
        // Like the press rotation, the exit rotation is measured from the start phase's end pose.
        Vector3 exitRot = startRotateTo ? _originalRotation + startRotation : _originalRotation;
        _coroutines.Add(RotationCoroutine(exitEaseType, exitRotateTo ? exitRot : exitRot + exitRotation,
          exitRotateTo ? exitRot + exitRotation : exitRot,
          exitTime, exitDelay, s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;

      case EEXIT_ANIMATION.ANIMATION:
        _coroutines.Add(AnimationCoroutine(exitAnimationName, exitDelay, s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;

      case EEXIT_ANIMATION.INVOKE_METHOD:
        // Changes nothing visible. It only spaces the two callbacks by exitDelay and then
        // exitTime.
        _coroutines.Add(MethodCoroutine(exitTime, exitDelay, s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;

      case EEXIT_ANIMATION.ACTIVATE_OBJ:
        // After the delay and exitTime, hands the visible slot in exitActivateObjs to the
        // neighbouring object.
        _coroutines.Add(ActivateCoroutine(exitActivateObjs, exitActivateNext,
          exitTime, exitDelay, s => PreClickCallback(temp), s => ClickCallback(temp)));
        break;
    }

    if (exitAnimation != EEXIT_ANIMATION.NA)
    {
      // CLICKED when the exit came through AnimatedUIClicked, EXIT when it was called directly.
      CurrentAnimation = _clicked ? EANIMATION_TYPE.CLICKED : EANIMATION_TYPE.EXIT;

      // The extra clip runs beside the main exit tween with no callbacks, so the messages fire
      // only once.
      if (exitAnimation != EEXIT_ANIMATION.ANIMATION && exitUnityAnimation)
        _coroutines.Add(AnimationCoroutine(exitAnimationName, exitDelay, null, null));
    }

    for (int index = 0; index < _coroutines.Count; ++index)
      StartCoroutine(_coroutines[index]);
  }

  /// <summary>
  /// Fills _cacheColors on first use with the same sprite, then text mesh, then vertex order as
  /// ResetData, then applies the colour through SetColor.
  /// </summary>
  public void SetColors(Color color, bool multiply = true)
  {
    bool toSet = _cacheColors.Length == 0;
    if (toSet)
    {
      tk2dBaseSprite sprite = _cacheMesh.GetComponent<tk2dBaseSprite>();
      tk2dTextMesh text = _cacheMesh.GetComponent<tk2dTextMesh>();
      if (sprite != null)
        _cacheColors = new Color[] { sprite.color };
      else if (text != null)
        _cacheColors = new Color[] { text.color };
      else
      {
        Color32[] cacheColor = new Color32[_cacheMesh.mesh.vertexCount];
        _cacheColors = new Color[cacheColor.Length];
        for (int index = 0; index < _cacheMesh.mesh.vertexCount; ++index)
        {
          cacheColor[index] = (Color32)(index < _cacheMesh.mesh.colors.Length
            ? _cacheMesh.mesh.colors[index]
            : Color.white);
          _cacheColors[index] = cacheColor[index];
        }
        _cacheMesh.mesh.colors32 = cacheColor;
      }
    }
    SetColor(color, multiply);
  }

  /// <summary>
  /// _refColor restores the cached colours. Any other colour either multiplies the cache channel by
  /// channel or replaces it, and in both cases the alpha is taken from the colour. For example,
  /// cache (1,0.8,0.6,1) times (0.5,0.5,0.5,1) gives (0.5,0.4,0.3,1).
  /// </summary>
  public void SetColor(Color color, bool multiply = true)
  {
    tk2dBaseSprite sprite = _cacheMesh.GetComponent<tk2dBaseSprite>();
    tk2dTextMesh text = _cacheMesh.GetComponent<tk2dTextMesh>();
    if (sprite != null)
    {
      if (color == _refColor)
        sprite.color = _cacheColors[0];
      else
      {
        Color cacheColor = multiply ? _cacheColors[0] * color : color;
        cacheColor.a = color.a;
        sprite.color = cacheColor;
      }
    }
    else if (text != null)
    {
      if (color == _refColor)
        text.color = _cacheColors[0];
      else
      {
        Color cacheColor = multiply ? _cacheColors[0] * color : color;
        cacheColor.a = color.a;
        text.color = cacheColor;
      }
    }
    else
    {
      // For a plain mesh, each vertex is tinted from its own cached colour. With an empty cache
      // there is nothing to tint and the mesh is left untouched.
      if (_cacheColors.Length == 0)
        return;
      Color32[] cacheColors = new Color32[_cacheColors.Length];
      for (int index = 0; index < cacheColors.Length; ++index)
      {
        if (color == _refColor)
          cacheColors[index] = _cacheColors[index];
        else
        {
          Color cacheColor = multiply ? _cacheColors[index] * color : color;
          cacheColor.a = color.a;
          cacheColors[index] = cacheColor;
        }
      }
      _cacheMesh.mesh.colors32 = cacheColors;
    }
  }

  /// <summary>
  /// Shows the renderers again only when startVisible is false, which is the only case in which
  /// they were hidden.
  /// </summary>
  private void VisableCallback()
  {
    if (startVisible) return;
    MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>(true);
    for (int index = 0; index < renderers.Length; ++index)
      renderers[index].enabled = true;
  }

  /// <summary>
  /// Runs when the start tween begins, after its delay. The bool parameter is ignored and exists
  /// only to fit System.Action&lt;bool&gt;.
  /// </summary>
  private void PreStartCallback(bool donothingjonsnow = false) 
  {
    VisableCallback();
    if (startPreObject != null && !string.IsNullOrEmpty(startPreMethodName))
      startPreObject.SendMessage(startPreMethodName, Deserialize(startPreTypeParamenter, startPreParamenter, startPreObjectParamenter));
  }

  private void AfterStartCallback(bool donothingjonsnow = false)
  {
    if (startObject != null && !string.IsNullOrEmpty(startMethodName))
      startObject.SendMessage(startMethodName, Deserialize(startTypeParamenter, startParamenter, startObjectParamenter));
  }

  /// <summary>
  /// Runs when the exit tween begins, after exitDelay. invoke is the invokeClicks value captured by
  /// AnimatedUIExit.
  /// </summary>
  private void PreClickCallback(bool invoke)
  {
    VisableCallback();
    if (invoke && exitPreObject != null && !string.IsNullOrEmpty(exitPreMethodName))
      exitPreObject.SendMessage(exitPreMethodName, Deserialize(exitPreTypeParamenter, exitPreParamenter, exitPreObjectParamenter));
  }

  /// <summary>
  /// Clearing _clicked at the end lets the element react to input again once the exit has finished.
  /// </summary>
  private void ClickCallback(bool invoke)
  {
    if (invoke && exitObject != null && !string.IsNullOrEmpty(exitMethodName))
      exitObject.SendMessage(exitMethodName, Deserialize(exitTypeParamenter, exitParamenter, exitObjectParamenter));
    if (exitDisable)
      gameObject.SetActive(false);
    _clicked = false;
  }



  /// <summary>
  /// Eases only x and y, keeping the z of the position read at entry. A positive delay snaps to
  /// startPos and waits. A zero delay estimates an elapsed time instead: with start (0,0), goal
  /// (0,1), the transform at (0,0.25) and totalTime 0.8, |1 − 0.25 − 0.75| × 0.8 / 1 = 0, so the
  /// tween runs its full time. Any result above totalTime also resets it to 0.
  /// </summary>
  private IEnumerator MoveCoroutine(EEASE_TYPE type, Vector3 startPos, Vector3 goalPos, float totalTime, float delayTime, 
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    Vector3 pos = _cacheTransform.localPosition; 
    float time = 0.0f;
    if (delayTime > 0.0f)
    {
      pos = startPos;
      _cacheTransform.localPosition = pos;
      yield return new WaitForSeconds(delayTime);
    }
    else
    {
      float distance = Vector3.Distance(goalPos, startPos);
      time = Mathf.Abs(distance - Vector3.Distance(_cacheTransform.localPosition, startPos) - Vector3.Distance(_cacheTransform.localPosition, goalPos)) * totalTime / distance;
      time = time > totalTime ? 0.0f : time;
    }
    if (startCallback != null)
      startCallback(true);
    while (time < totalTime)
    {
      yield return null;
      // Time advances before easing, so the last frame can pass 1. The position is set exactly to
      // the goal after the loop.
      time += Time.deltaTime;

      pos.x = SystemManager.EaseMethod(type, startPos.x, goalPos.x, time / totalTime);
      pos.y = SystemManager.EaseMethod(type, startPos.y, goalPos.y, time / totalTime);
      _cacheTransform.localPosition = pos;
    }

    pos.x = goalPos.x;
    pos.y = goalPos.y;
    _cacheTransform.localPosition = pos;
    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  /// <summary>
  /// A zero delay resumes from the current x scale. For example, start 1, goal 0.9, current 0.95
  /// and totalTime 0.1 give 0.05 × 0.1 / 0.1 = 0.05 s already elapsed, leaving half the tween.
  /// </summary>
  private IEnumerator ScaleCoroutine(EEASE_TYPE type, Vector2 startScale, Vector2 goalScale, float totalTime, float delayTime,
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    Vector3 scale = _cacheTransform.localScale;
    float time = 0.0f;
    scale.z = 1; //sometime its set to 0 cause error the sprite can't be seen
    if (delayTime > 0.0f)
    {
      scale.x = startScale.x;
      scale.y = startScale.y;
      _cacheTransform.localScale = scale;
      yield return new WaitForSeconds(delayTime);
    }
    else
    {
      time = Mathf.Abs(scale.x - startScale.x) * totalTime / Mathf.Abs(goalScale.x - startScale.x);
      time = time > totalTime ? 0.0f : time;
    }
    if (startCallback != null)
      startCallback(true);
    while (time < totalTime)
    {
      yield return null;
      time += Time.deltaTime;
      scale.x = SystemManager.EaseMethod(type, startScale.x, goalScale.x, time / totalTime);       
      scale.y = SystemManager.EaseMethod(type, startScale.y, goalScale.y, time / totalTime);
      
      _cacheTransform.localScale = scale;
    }

    scale.x = goalScale.x;
    scale.y = goalScale.y;

    _cacheTransform.localScale = scale;
    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  /// <summary>
  /// A _refColor start is replaced by the colour currently shown, and a _refColor goal by the first
  /// cached colour. While the mesh object is inactive, both ends are white and frames are skipped,
  /// although time still advances.
  /// </summary>
  private IEnumerator ColorCoroutine(EEASE_TYPE type, Color startColor, Color goalColor, float totalTime, float delayTime, 
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    float time = 0.0f;
    Color current = Color.white;
    if (!_cacheMesh.gameObject.activeInHierarchy)    
      startColor = Color.white;    
    else if (startColor == _refColor)
    {
      tk2dBaseSprite sprite = _cacheMesh.GetComponent<tk2dBaseSprite>();
      tk2dTextMesh text = _cacheMesh.GetComponent<tk2dTextMesh>();
      if (sprite != null)
        current = sprite.color;
      else if (text != null)
        current = text.color;
      else
      {
        // Reconciles the cache with the mesh: it adopts longer mesh colour arrays, writes a longer
        // cache back to the mesh, or fills both with white when both are empty but the mesh has
        // vertices.
        if (_cacheMesh.mesh.colors.Length > _cacheColors.Length)        
          _cacheColors = _cacheMesh.mesh.colors;        
        else if (_cacheColors.Length > _cacheMesh.mesh.colors.Length)
        {
          Color32[] colors = new Color32[_cacheColors.Length];
          for (int index = 0; index < _cacheColors.Length; ++index)
            colors[index] = _cacheColors[index];
          _cacheMesh.mesh.colors32 = colors;
        }        
        else if (_cacheColors.Length == 0 && _cacheMesh.mesh.vertexCount > 0)
        {
          Color32[] colors = new Color32[_cacheMesh.mesh.vertexCount];
          _cacheColors = new Color[colors.Length];
          for (int index = 0; index < _cacheMesh.mesh.vertexCount; ++index)
          {
            colors[index] = Color.white;
            _cacheColors[index] = Color.white;
          }
          _cacheMesh.mesh.colors32 = colors;
        }
        current = _cacheMesh.mesh.colors[0];
      }
      startColor = current;
    }
    if (!_cacheMesh.gameObject.activeInHierarchy)          
      goalColor = Color.white;    
    goalColor = goalColor == _refColor && _cacheColors.Length > 0 ? _cacheColors[0] : goalColor;

    // Waits even when delayTime is 0, so the start callback always comes after this call returns.
    yield return new WaitForSeconds(delayTime);
    if (startCallback != null)
      startCallback(true);
    
    while (time < totalTime)
    {
      yield return null;
      time += Time.deltaTime;

      if (!_cacheMesh.gameObject.activeInHierarchy)      
        continue;      

      current.r = SystemManager.EaseMethod(type, startColor.r, goalColor.r, time / totalTime);
      current.g = SystemManager.EaseMethod(type, startColor.g, goalColor.g, time / totalTime);
      current.b = SystemManager.EaseMethod(type, startColor.b, goalColor.b, time / totalTime);
      current.a = SystemManager.EaseMethod(type, startColor.a, goalColor.a, time / totalTime);

      // Each eased value goes through SetColor with multiply left at true, so it is applied as a
      // tint on the cached baseline.
      SetColor(current);
    }

    if (_cacheMesh.gameObject.activeInHierarchy)
      SetColor(goalColor);
    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  /// <summary>
  /// Eases all three Euler angles, but only z decides the resume time. A positive delay waits
  /// without snapping to the start rotation.
  /// </summary>
  private IEnumerator RotationCoroutine(EEASE_TYPE type, Vector3 startRotation, Vector3 goalRotation, float totalTime, float delayTime, 
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    Vector3 rotation = _cacheTransform.localRotation.eulerAngles;
    float time = 0.0f;
    if (delayTime > 0.0f)
    {
      yield return new WaitForSeconds(delayTime);
    }
    else
    {
      float temp = rotation.z;
      // The Euler z read from the transform lies in [0, 360). If it is not strictly between start
      // and goal, it is shifted down by 360. For example, z = 350 with start 0 and goal −30
      // becomes −10, giving 10 × totalTime / 30 already elapsed.
      int tempInt = ((rotation.z > goalRotation.z && rotation.z < startRotation.z) ||
                      (rotation.z > startRotation.z && rotation.z < goalRotation.z)) ? 0 : 360;
      rotation.z = temp - tempInt;
      time = Mathf.Abs(rotation.z - startRotation.z) * totalTime / Mathf.Abs(goalRotation.z - startRotation.z);
      time = time > totalTime ? 0.0f : time;
    }
    
    if (startCallback != null)
      startCallback(true);
    while (time < totalTime)
    {
      yield return null;
      time += Time.deltaTime;
      rotation.x = SystemManager.EaseMethod(type, startRotation.x, goalRotation.x, time / totalTime); 
      rotation.y = SystemManager.EaseMethod(type, startRotation.y, goalRotation.y, time / totalTime); 
      rotation.z = SystemManager.EaseMethod(type, startRotation.z, goalRotation.z, time / totalTime); 
      _cacheTransform.localRotation = Quaternion.Euler(rotation);
    }

    _cacheTransform.localRotation = Quaternion.Euler(goalRotation);
    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  /// <summary>
  /// Waits the delay, fires the start callback, plays the clip and waits its length. An empty name
  /// gives a zero wait, so the end callback follows on the next frame.
  /// </summary>
  private IEnumerator AnimationCoroutine(string animationName, float delayTime, 
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    yield return new WaitForSeconds(delayTime);
    if (startCallback != null)
      startCallback(true);
    float afterTime = 0.0f;
    if (!string.IsNullOrEmpty(animationName))
    {
      CacheAnimation.Play(animationName);      
      afterTime = CacheAnimation.GetClip(animationName).length;
    }    
    yield return new WaitForSeconds(afterTime);

    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  private IEnumerator MethodCoroutine(float totalTime, float delayTime,
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    yield return new WaitForSeconds(delayTime);
    if (startCallback != null)
      startCallback(true);
    yield return new WaitForSeconds(totalTime);

    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  /// <summary>
  /// Deactivates the first active non-null object and activates its neighbour, wrapping around the
  /// ends. For example, with three objects and index 2 active, forward gives 0, and backward from 0
  /// gives 2. A null neighbour, or a single-object array whose neighbour is itself, ends the search
  /// without activating anything.
  /// </summary>
  private IEnumerator ActivateCoroutine(GameObject[] objects, bool nextObj, float totalTime, float delayTime,
    System.Action<bool> startCallback, System.Action<bool> endCallback)
  {
    yield return new WaitForSeconds(delayTime);
    if (startCallback != null)
      startCallback(true);
    yield return new WaitForSeconds(totalTime);
    int index = 0;
    for (; index < objects.Length; ++index)
    {
      if (objects[index] == null) continue;
      if (!objects[index].activeInHierarchy) continue;
      objects[index].SetActive(false);
      int indexTemp = nextObj ? index + 1 : index - 1;
      indexTemp = indexTemp < 0 ? objects.Length - 1 : indexTemp;
      indexTemp = indexTemp == objects.Length ? 0 : indexTemp;
      if (objects[indexTemp] == null || index == indexTemp) break;
      objects[indexTemp].SetActive(true);
      break;
    }
    // If no object was active, the loop runs to the end and the first object is shown.
    if (index == objects.Length && objects[0] != null)
      objects[0].SetActive(true);

    CurrentAnimation = EANIMATION_TYPE.NONE;
    if (endCallback != null)
      endCallback(true);
  }

  /// <summary>
  /// CurrentAnimation values. In the three mode enums, NA turns that phase off.
  /// </summary>
  public enum EANIMATION_TYPE { NONE, START, PRESSED, RELEASED, CLICKED, EXIT }
  public enum EEXIT_ANIMATION { NA, MOVE, COLOR, SCALE, ROTATION, ANIMATION, INVOKE_METHOD, ACTIVATE_OBJ }
  public enum EPRESS_ANIMATION { NA, NEW_OBJ, COLOR, SCALE, SCALE_COLOR, ROTATION, MOVE, MOVE_COLOR }
  public enum ESTART_ANIMATION { NA, MOVE, COLOR, SCALE, ROTATION, ANIMATION }
}

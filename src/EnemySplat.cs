using System.Collections;
using UnityEngine;

// enemy splat handler
public class EnemySplat : MonoBehaviour
{
    // attributes
    private const string                _INITIAL_SPLAT_SPRITE = "B1_S";
    private const string                _FINAL_SPLAT_SPRITE = "B3_S";
    private const float                 _SHAKE_EFFECT_ZOOM = 1.1f;
    private const float                 _SHAKE_EFFECT_DURATION = 0.3f;
    private const float                 _SWIPE_SPLAT_DURATION = 0.5f;
    private const int                   _SWIPE_SPLAT_SPEED = 30;

    #region UI Components
    private tk2dSprite                  _sprite = null;
    private tk2dUIItem                  _uIItem = null;
    #endregion

    #region Splat params
    public Transform                    CacheTransform { get; private set; }
    public Vector3                      SlideDirection { get; private set; }
    private IEnumerator                 _splatCoroutine = null;
    private Vector2                     _clickPosition;
    private Vector2                     _releasePosition;
    private bool                        _wasSwiped = false;
    #endregion

    // event called on script awakening
    void Awake()
    {
        this.CacheTransform = transform;
        _sprite = GetComponent<tk2dSprite>();
        _uIItem = GetComponent<tk2dUIItem>();
        Reset();
    }

    // event called when the splat is enabled
    void OnEnable()
    {
        _uIItem.OnDown += PlayerClicked;
        _uIItem.OnRelease += PlayerReleased;
    }

    // event called when the splat is disabled
    void OnDisable()
    {
        _uIItem.OnDown -= PlayerClicked;
        _uIItem.OnRelease -= PlayerReleased;

        if (_splatCoroutine != null)
        {
            this.StopCoroutine(_splatCoroutine);
            _splatCoroutine = null;
        }
    }

    // resets the splat
    public void Reset()
    {
        // reset inner parameters
        this.SlideDirection = Vector3.zero;
        this.transform.localScale = Vector3.one;
        this.transform.rotation = Quaternion.identity;
        _wasSwiped = false;
        _clickPosition = Vector2.zero;
        _releasePosition = Vector2.zero;

        // reset sprite
        _sprite.color = Color.white;
        _sprite.SetSprite(_INITIAL_SPLAT_SPRITE);
    }

    // creates a new instance of an enemy splat
    public static EnemySplat GetNewInstance()
    {
        EnemySplat _splat = (EnemySplat)Instantiate(GameManager.Instance.GameAssets.enemySplat);
        _splat.transform.localScale = Vector3.one;
        return _splat;
    }

    // initialize the splat position
    public void SplatTo(Vector3 startPos, Vector3 finalPpos, float timeIncrement, System.Action callback)
    {
        startPos.z -= 0.2f;
        CacheTransform.position = startPos;

		_splatCoroutine = SplatCoroutine(finalPpos, timeIncrement, callback);
		StartCoroutine(_splatCoroutine);
    }

    // defines the splats lifecyle animation and behaviour
    private IEnumerator SplatCoroutine(Vector3 splatLocation, float timeIncrement, System.Action callback)
    {
        float totalTime = 0.2f; // duration of 200 ms
        float time = 0;

        // initialize this instance values
        Vector3 startPosition = CacheTransform.position;
        Vector3 startRotation = Vector3.zero;
        Vector3 startScale = Vector3.one;

        // initialize the final destination vectors
        Vector3 goalPosition = splatLocation;
        Vector3 goalRotation = new Vector3(0.0f, 0.0f, Random.Range(-360, 360));
        Vector3 goalScale = new Vector3(3, 3, 1);

        // start the object rotation and size
        CacheTransform.localRotation = Quaternion.Euler(startRotation);
        CacheTransform.localScale = startScale;

        // update this instance to move position
        while (time < totalTime)
        {
            while (!GameManager.Instance.IsPlaying())
                yield return null;

            yield return null;
            time += Time.deltaTime;

            // set the new position vector
            Vector3 tempPos = Vector3.Lerp(startPosition, goalPosition, time / totalTime);
            CacheTransform.position = new Vector3(tempPos.x, tempPos.y, goalPosition.z);

            // apply rotation and size
            CacheTransform.localRotation = Quaternion.Euler(Vector3.Lerp(startRotation, goalRotation, time / totalTime));
            CacheTransform.localScale = Vector3.Lerp(startScale, goalScale, time / totalTime);
        }

        // finaliza a posição final e tamanho
        CacheTransform.position = goalPosition;
        CacheTransform.localScale = goalScale;

        // change the sprite of the splat
        _sprite.SetSprite(_FINAL_SPLAT_SPRITE);

        // calls a game action
        if (callback != null)
            callback();

        // start a camera shaking
        SystemManager.Instance.ShakeMainCamera(_SHAKE_EFFECT_ZOOM, _SHAKE_EFFECT_DURATION);

        // splat behaviour
        totalTime = 3.5f + timeIncrement;
        time = 0;
        CacheTransform.localScale = Vector3.one;

        // wait while the splat stays on screen
        while (time < totalTime)
        {
            while (!GameManager.Instance.IsPlaying())
                yield return null;

            yield return null;
            time += Time.deltaTime;
        }
        
        // vanish behaviour
        startPosition = CacheTransform.position;
        goalPosition = CacheTransform.position + new Vector3(0.0f, -50.0f, 0.0f);
        SlideDirection = goalPosition - startPosition;
        totalTime = 2.5f;
        time = 0;

        // slide down
        while (time < totalTime)
        {
            while (!GameManager.Instance.IsPlaying())
                yield return null;

            yield return null;
            time += Time.deltaTime;

            CacheTransform.position = Vector3.Lerp(startPosition, goalPosition, time / totalTime);
        }

        // ends splat position
        CacheTransform.position = goalPosition;
    }

    // event called when the user click the splat
    public void PlayerClicked()
    {
        if (!GameManager.Instance.IsPlaying())
            return;

        _clickPosition = SystemManager.Instance.mainCamera.ScreenCamera.ScreenToWorldPoint(_uIItem.Touch.position);
    }

    // event called when the user release the splat
    public void PlayerReleased()
    {
        if (!GameManager.Instance.IsPlaying())
            return;

        _releasePosition = SystemManager.Instance.mainCamera.ScreenCamera.ScreenToWorldPoint(_uIItem.Touch.position);

        // get the slideDirection
        Vector2 slideDirection = (_releasePosition - _clickPosition).normalized;

        // player just clicked and released the tap, treated as click only so slide randomly
        if(slideDirection == Vector2.zero)
            slideDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        
        this.StopCoroutine(_splatCoroutine);
        _splatCoroutine = SwipeSplat(slideDirection * _SWIPE_SPLAT_SPEED);
        StartCoroutine(_splatCoroutine);
    }

    // swipe splat behaviour 
    private IEnumerator SwipeSplat(Vector3 swipeDirection)
    {
        float time = 0.0f;

        // start positions
        Vector3 startPosition = CacheTransform.position;
        Vector3 goalPosition = startPosition + swipeDirection;
        SlideDirection = goalPosition - startPosition;

        // update the object position
        while (time < _SWIPE_SPLAT_DURATION)
        {
            while (GameManager.Instance.IsPaused())
                yield return null;

            yield return null;
            time += Time.deltaTime;

            // set the new position vector
            Vector3 tempPos = Vector3.Lerp(startPosition, goalPosition, time / _SWIPE_SPLAT_DURATION);
            CacheTransform.position = new Vector3(tempPos.x, tempPos.y, CacheTransform.position.z);
        }

        // ends the position
        CacheTransform.position = goalPosition;
    }

    // when the splat is out of game field
    public void LeftGameField()
    {
        _splatCoroutine = null;
        EnemyManager.Instance.DeleteSplat(this);
    }
}

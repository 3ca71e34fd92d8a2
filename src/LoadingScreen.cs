/*
 * Drives a loading screen that survives scene loads. On the first load it fades the background in
 * before starting Loader.Instance.Load. Each frame it eases a percentage label and a mask-driven
 * bar toward Loader.Instance.LoadingProgress. Bundle download notifications change the status text
 * and switch random tip rotation on or off. Download errors, offline loading and a full disk open
 * a warning panel whose retry calls Load again. At 100% it starts EndCoroutine, which reports
 * completion and destroys the screen; once _coroutine is set, LateUpdate does nothing more.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
    private const float _MESSAGE_SWITCH_TIME = 4f; // Time the tip messages are left on screen before switching to the next one.
    public tk2dUIMask barMask;
    public tk2dTextMesh percentageText;
    public tk2dTextMesh tipText;
    public tk2dTextMesh loadingText;
    public tk2dSprite background;
    public tk2dTextMesh warningTitle;
    public tk2dTextMesh warningText;
    public GameObject loadBar;
    public tk2dCameraAnchor leftBgAnchor;
    public tk2dCameraAnchor rightBgAnchor;
    public GameObject warningScreen;
    public BoxCollider2D tipCollider;

    private float _currentPercentage;
    private Transform _cacheTransform;
    /// <summary>
    /// Set once the end sequence starts; LateUpdate returns early from then on.
    /// </summary>
    private IEnumerator _coroutine;
    private tk2dBaseSprite[] _barElements;
    private float _initMaskX;
    /// <summary>
    /// Time the current tip appeared, used to time the next switch.
    /// </summary>
    private float _currentTime;
    /// <summary>
    /// True only while bundles are downloading, so tips rotate only then.
    /// </summary>
    private bool _switchMessages;

    /// <summary>
    /// Start picks the bar and percentage colour at random from this array.
    /// </summary>
    private readonly Color[] _colors = new Color[]
    {
        new Color(0.67f, 0.27f, 0.78f), //Purple
    };

    void Awake()
    {
        _cacheTransform = transform;
        _currentPercentage = 0f;
        _coroutine = null;
        _barElements = loadBar.GetComponentsInChildren<tk2dBaseSprite>();
        _initMaskX = barMask.size.x;
        _currentTime = Time.time;

        // Kept across scene loads until EndCoroutine destroys it.
        DontDestroyOnLoad(gameObject);

        if (SystemManager.Instance == null)
            Instantiate(Resources.Load<GameObject>("RuntimePrefabs/GameAssets/SystemManager"));
    }

    void Start()
    {
        leftBgAnchor.AnchorCamera = SystemManager.Instance.mainCamera.ScreenCamera;
        rightBgAnchor.AnchorCamera = SystemManager.Instance.mainCamera.ScreenCamera;
        // Random.Range with ints excludes its upper bound, so the +1 lets TIP_3 be chosen.
        LanguageManager.Instance.SetText(UnityEngine.Random.Range((int)ETEXT.TIP_0, (int)ETEXT.TIP_3 + 1), tipText);

        SystemManager systemManager = SystemManager.Instance;
        // Any UI camera is disabled and cleared, and the main camera is moved to x 0, y 0;
        // LateUpdate moves the screen to the UI offset if a UI camera appears later.
        if (systemManager.uiCamera != null)
            systemManager.uiCamera.gameObject.SetActive(false);
        systemManager.uiCamera = null;

        Vector3 uiPosition = systemManager.mainCamera.transform.position;
        uiPosition.x = uiPosition.y = 0f;
        systemManager.mainCamera.transform.position = uiPosition;

        Color barColor = _colors[UnityEngine.Random.Range(0, _colors.Length)];
        percentageText.color = barColor;
        for (int i = 0; i < _barElements.Length; ++i)
            _barElements[i].color = barColor;
        
        Color tmpColor = background.color;
        // On the first load the background fades in from transparent and loading starts after the
        // fade; later loads start at once.
        if (Loader.Instance.IsFirstLoading)
        {
            tmpColor.a = 0f;
            background.color = tmpColor;
            StartCoroutine(FadeInCoroutine());
            ShowLoading();
        }
        else
        {
            tmpColor.a = 1f;
            background.color = tmpColor;
            FadeInComplete();
        }
    }

    void OnEnable()
    {
        BundleLoader.EventDownloadStarted += ShowDownloading;
        BundleLoader.EventDownloadEnded += ShowLoading;

        BundleLoader.EventDownloadError += EnableRetryScreen;
        Loader.EventLoadingIsOffline += EnableRetryScreen;
        Loader.EventLoadingDiskFull += EnableDiskFullScreen;
    }

    void OnDisable()
    {
        BundleLoader.EventDownloadStarted -= ShowDownloading;
        BundleLoader.EventDownloadEnded -= ShowLoading;

        BundleLoader.EventDownloadError -= EnableRetryScreen;
        Loader.EventLoadingIsOffline -= EnableRetryScreen;
        Loader.EventLoadingDiskFull -= EnableDiskFullScreen;
    }

    void LateUpdate()
    {
        if (_coroutine != null)
            return;

        float goalPercentage = Loader.Instance.LoadingProgress;
        // Moves about fixedDeltaTime per frame: t = step / gap, e.g. from 0.5 toward 0.8 with step
        // 0.02, t ≈ 0.067 gives 0.52. Lerp clamps t, so a gap smaller than the step jumps to the
        // goal and a goal below the current value leaves it unchanged.
        _currentPercentage = Mathf.Lerp(_currentPercentage, goalPercentage, Time.fixedDeltaTime / (goalPercentage - _currentPercentage));
        percentageText.text = Mathf.FloorToInt(_currentPercentage * 100f) + "%";
        percentageText.Commit();

        // The mask covers the unloaded part: at 25% it is 75% of its initial width.
        barMask.size.x = _initMaskX * (1f - _currentPercentage);
        barMask.Build();

        // Check if it is time for switching to the next message.
        if (_switchMessages && Time.time - _currentTime >= _MESSAGE_SWITCH_TIME)
            ShowNextTip();

        if (_currentPercentage >= 1f)
        {
            _coroutine = EndCoroutine();
            StartCoroutine(_coroutine);
        }
        else if (SystemManager.Instance.uiCamera != null && _cacheTransform.position.x != SystemManager.UI_X_OFFSET)
        {
            // Runs once after a UI camera appears: every child, inactive ones too, goes to the UI
            // layer and the screen shifts to UI_X_OFFSET, which stops the check from repeating.
            Transform[] allChildren = GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < allChildren.Length; ++i)
                allChildren[i].gameObject.layer = LayerMask.NameToLayer("UI");

            Vector3 uiPosition = _cacheTransform.position;
            uiPosition.x = SystemManager.UI_X_OFFSET;
            _cacheTransform.position = uiPosition;
        }
    }

    private void ShowNextTip()
    {
        LanguageManager.Instance.SetText(UnityEngine.Random.Range((int)ETEXT.TIP_0, (int)ETEXT.TIP_3 + 1), tipText);
        _currentTime = Time.time;
    }

    private void FadeInComplete()
    {
        Loader.Instance.Load();
    }

    private System.Collections.IEnumerator FadeInCoroutine()
    {
        const float startAlpha = 0f;
        const float goalAlpha = 1f;

        float alpha = startAlpha;
        float time = 0f;
        float totalTime = 0.7f;
        Color colorBackground = background.color;

        // Short pause before the 0.7-second fade starts.
        yield return new WaitForSeconds(0.1f);

        while (time < totalTime)
        {
            yield return null;
            time += Time.deltaTime;

            alpha = SystemManager.Linear(startAlpha, goalAlpha, time / totalTime);

            colorBackground.a = alpha;
            background.color = colorBackground;
        }

        // Set exactly to full alpha, since the last step can stop short of it.
        colorBackground.a = goalAlpha;
        background.color = colorBackground;

        FadeInComplete();
    }
    
    private IEnumerator EndCoroutine()
    {
        // Holds at 100% briefly before reporting completion and removing the screen.
        yield return new WaitForSeconds(0.7f);
        Loader.Instance.LoadingComplete();
        Destroy(gameObject);
    }

    private void ShowDownloading()
    {
        LanguageManager.Instance.SetText(ETEXT.MENU_BUNDLE_DOWNLOADING, loadingText);
        _switchMessages = true;
    }

    private void ShowLoading()
    {
        LanguageManager.Instance.SetText(ETEXT.MENU_LOADING, loadingText);
        _switchMessages = false;
    }

    private void EnableRetryScreen()
    {
        // The tip collider is disabled while the warning panel is shown.
        warningScreen.SetActive(true);
        LanguageManager.Instance.SetText(ETEXT.POPUP_NO_CONNECTION_TITLE, warningTitle);
        LanguageManager.Instance.SetText(ETEXT.POPUP_NO_CONNECTION_BODY, warningText);
        tipCollider.enabled = false;
        InputManager.Instance.InputEnabled = true; // the loading keeps input off (Loader.ChangeScene); the retry button needs it
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_ANGRY, ESOUND_TYPE.FX);
    }

    private void EnableDiskFullScreen()
    {
        warningScreen.SetActive(true);
        LanguageManager.Instance.SetText(ETEXT.POPUP_NO_MEMORY_TITLE, warningTitle);
        LanguageManager.Instance.SetText(ETEXT.POPUP_NO_MEMORY_BODY, warningText);
        tipCollider.enabled = false;
        InputManager.Instance.InputEnabled = true; // the loading keeps input off (Loader.ChangeScene); the retry button needs it
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_ANGRY, ESOUND_TYPE.FX);
    }

    private void CloseAndRetry()
    {
        warningScreen.SetActive(false);
        tipCollider.enabled = true;
        // Input is turned off again for the retried load, which restarts from Load.
        InputManager.Instance.InputEnabled = false;
        Loader.Instance.Load();
    }
}

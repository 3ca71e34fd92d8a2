/*
 * Runs the promo code screen: entering a code, sending it to the server, and showing either an
 * error or the reward, which is granted only when the player collects it. Input is shown once a
 * user profile exists; without one, Click starts a social network connection, and the player sync
 * event turns input on later. Confirm clears the input and asks ServerManager to validate the
 * code. The EventCodeValidated callback stores the reward and opens the redeem or failed screen.
 * CollectPrize then applies the stored reward to PlayerData and records the successful use for
 * analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CodesMenu : MonoBehaviour
{
    private const float _TEXT_OFFSET_Y = 1.5f;
    private const float _TOTAL_ANIM_TIME = 1.5f;
    private const float _SINGLE_ANIM_TIME = 1.1f;

    public tk2dBaseSprite image;
    public tk2dTextMesh prizeText;
    public Transform textContainer;
    public GameObject redeemScreen;
    public GameObject failedScreen;
    public GameObject coins;
    public GameObject crystals;
    public MeshRenderer clickButtonRenderer;
    public tk2dUITextInput textInput;
    public GameObject confirmButton;
    public GameObject blackBackground;
    public GameObject inputBackground;
    public tk2dTextMesh failedText;

    /// <summary>
    /// Starting height of the text container, used to place the prize text depending on whether a
    /// reward image is shown.
    /// </summary>
    private float _initTextY;

    /// <summary>
    /// True from the first Click until DisableAll; while it is set, _currentText mirrors the typed
    /// text.
    /// </summary>
    private bool _onInput;
    private string _currentText;

    private EREWARD_TYPE _rewardType;
    private int _rewardQuantity;

    private MeshRenderer _emptyRenderer;

    /// <summary>
    /// Blocks further confirms between sending a code and receiving its validation callback.
    /// </summary>
    private bool _onValidation;

    private AnimatedUI _backgroundComponent;
    private AnimatedUI _confirmComponent;

    private void Awake()
    {
        _initTextY = textContainer.localPosition.y;
        _emptyRenderer = textInput.emptyDisplayLabel.GetComponent<MeshRenderer>();
        _backgroundComponent = blackBackground.GetComponent<AnimatedUI>();
        _confirmComponent = confirmButton.GetComponent<AnimatedUI>();
    }

    void Update()
    {
        // Copies the field's text into its label every frame while input is active.
        if (_onInput)
        {
            _currentText = textInput.Text;
            textInput.inputLabel.text = _currentText;
        }
    }

    private void OnEnable()
    {
        ServerManager.EventPlayerSynched += EnableInput;
        ServerManager.EventCodeValidated += ValidationCallback;

        // Without a profile the field is hidden and the placeholder shows a different text id.
        if (PlayerData.UserProfile != null)
        {
            EnableInput();
        }
        else
        {
            DisableInput();
        }
    }

    private void OnDisable()
    {
        ServerManager.EventPlayerSynched -= EnableInput;
        ServerManager.EventCodeValidated -= ValidationCallback;

        DisableAll();
    }

    private void DisableAll()
    {
        // Returns the menu to idle: clears text and focus, hides the confirm button, background
        // and reward icons, and shows the click button again.
        _currentText = string.Empty;
        textInput.inputLabel.text = string.Empty;
        textInput.Text = string.Empty;
        textInput.SetFocus(false);
        _onInput = false;

        _onValidation = false;
        confirmButton.SetActive(false);
        clickButtonRenderer.enabled = true;
        _emptyRenderer.enabled = true;
        _backgroundComponent.AnimatedUIExit(true);
        crystals.SetActive(false);
        coins.SetActive(false);
        blackBackground.SetActive(false);
    }

    private void EnableInput()
    {
        inputBackground.SetActive(true);
        textInput.gameObject.SetActive(true);
        LanguageManager.Instance.SetText(20047, textInput.emptyDisplayLabel);
    }

    private void DisableInput()
    {
        inputBackground.SetActive(false);
        textInput.gameObject.SetActive(false);
        LanguageManager.Instance.SetText(20062, textInput.emptyDisplayLabel);
    }

    private void Click()
    {
        // With no profile, clicking only starts a social network connection; the field opens on a
        // later click.
        if (PlayerData.UserProfile == null)
        {
            SocialNetworkPlugin.Instance.Connect();
            return;
        }

        // Opening happens on the first click only; later clicks just refocus the field.
        if (!_onInput)
        {
            _onInput = true;
            confirmButton.SetActive(true);
            blackBackground.SetActive(true);
            clickButtonRenderer.enabled = false;
        }

        textInput.SetFocus(true);
    }

    private void Confirm()
    {
        if (!_onInput || _onValidation)
        {
            return;
        }

        // The code is captured before DisableAll empties _currentText; reversing these steps would
        // send an empty code.
        string code = _currentText;
        _confirmComponent.SetColors(Color.white);
        DisableAll();
        ValidateCode(code);
    }

    private void ValidateCode(string code)
    {
        // Set after DisableAll, which clears it, so the guard in Confirm holds until the callback
        // runs.
        _onValidation = true;
        ServerManager.Instance.ValidateCode(code);
    }

    private void ValidationCallback(int errorcode, EREWARD_TYPE rewardType, int quantity, string imgUrl = null)
    {
        _rewardType = rewardType;
        _rewardQuantity = quantity;

        // Any nonzero errorcode fails: 801, 802 and 803 each choose a text id, and any other code
        // shows the same text as 801.
        if (errorcode != 0)
        {
            failedScreen.SetActive(true);

            int errorText;

            switch (errorcode)
            {
                case 801:
                    errorText = 20049;
                    break;
                case 802:
                    errorText = 20060;
                    break;
                case 803:
                    errorText = 20061;
                    break;
                default:
                    errorText = 20049;
                    break;
            }

            LanguageManager.Instance.SetText(errorText, failedText);

            // A failure is recorded with success 0; success 1 is recorded only when the prize is
            // collected.
            AnalyticsPlugin.Instance.RegisterEvent("promo_code_used",
                                                   null,
                                                   new Dictionary<string, double>{
                                                        {"m_promo_code_success", 0}
            });

            _onValidation = false;
            return;
        }

        redeemScreen.SetActive(true);
        // Puts the redeem screen at world y 0 on each success.
        redeemScreen.transform.position = new Vector3(redeemScreen.transform.position.x, 0f, redeemScreen.transform.position.z);

        switch (_rewardType)
        {
            case EREWARD_TYPE.CRYSTAL:
                crystals.SetActive(true);
                LanguageManager.Instance.SetText(20056, prizeText, _rewardQuantity);
                break;
            case EREWARD_TYPE.COIN:
                coins.SetActive(true);
                LanguageManager.Instance.SetText(20057, prizeText, _rewardQuantity);
                break;
            default:
                Debug.Log(_rewardType + " not implemented yet!");
                break;
        }

        // With no image the text stays at its original height; with one, the text moves down by
        // _TEXT_OFFSET_Y below the downloaded image.
        if (String.IsNullOrEmpty(imgUrl))
        {
            image.gameObject.SetActive(false);
            textContainer.transform.localPosition = new Vector3(textContainer.transform.localPosition.x, _initTextY,
                                                                textContainer.transform.localPosition.z);
        }
        else
        {
            ServerManager.Instance.DownloadImage(imgUrl, image);
            image.gameObject.SetActive(true);
            textContainer.transform.localPosition = new Vector3(textContainer.transform.localPosition.x, _initTextY - _TEXT_OFFSET_Y,
                                                                textContainer.transform.localPosition.z);
        }

        _onValidation = false;
    }

    /// <summary>
    /// Coins and crystals play the HUD animation from the shown icon's position and are added to
    /// PlayerData; the analytics event is sent for every reward type, including unhandled ones.
    /// </summary>
    private void CollectPrize()
    {
        switch (_rewardType)
        {
            case EREWARD_TYPE.COIN:
                MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, coins.transform.position, _rewardQuantity, _TOTAL_ANIM_TIME,
                                                 _SINGLE_ANIM_TIME, false);
                PlayerData.Coins += _rewardQuantity;
                break;
            case EREWARD_TYPE.CRYSTAL:
                MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.CRYSTAL, crystals.transform.position, _rewardQuantity, _TOTAL_ANIM_TIME,
                                                 _SINGLE_ANIM_TIME, false);
                PlayerData.Crystals += _rewardQuantity;
                break;
            case EREWARD_TYPE.HERO:
                // For hero rewards the quantity holds the hero type value.
                PlayerData.UnlockHero((EHERO_TYPE)_rewardQuantity);
                break;
            case EREWARD_TYPE.SKIN:
                {
                    // Skin rewards pack type and quality into the quantity: 305 gives type 3 and
                    // quality 5.
                    var type = _rewardQuantity/100;
                    var quality = _rewardQuantity%100;
                    PlayerData.SetUnlockedSkin((EHERO_TYPE)type, quality);
                }
                break;
            default:
                Debug.Log(_rewardType + " not implemented yet!");
                break;
        }

        AnalyticsPlugin.Instance.RegisterEvent("promo_code_used",
                                               null,
                                               new Dictionary<string, double>{
                                                    {"m_promo_code_success", 1}
            });
    }

    private void Share()
    {
        // The callback ignores its argument and records the share event in every case.
        SocialNetworkPlugin.Instance.ShareScreenshot(LanguageManager.Instance.GetText(30501).Text,
                                                     LanguageManager.Instance.GetText(30502).Text,
                                                     check =>
                                                     {
                                                         var parameters = new Dictionary<string, string>{
                                                               {"a_site", "promo code"}
                                                             };
                                                         AnalyticsPlugin.Instance.RegisterEvent("fb_share", parameters, null);
                                                     });
    }

    private void CloseCollect()
    {
        redeemScreen.SetActive(false);
    }

    private void CloseFailed()
    {
        failedScreen.SetActive(false);
    }
}

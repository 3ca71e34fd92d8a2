#region Using Directives

using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

#endregion

/// <summary>
/// View of the options screen.
/// </summary>
public class OptionsMenu : MonoBehaviour {

	#region Constants

	/// <summary>
	/// The music on sprite.
	/// </summary>
	private const string _MUSIC_ON = "icon_options_musicon";

	/// <summary>
	/// The music off sprite.
	/// </summary>
	private const string _MUSIC_OFF = "icon_options_musicoff";

	/// <summary>
	/// The effects on sprite.
	/// </summary>
	private const string _EFFECTS_ON = "icon_options_soundon";

	/// <summary>
	/// The effects off sprite.
	/// </summary>
	private const string _EFFECTS_OFF = "icon_options_soundoff";

	/// <summary>
	/// The vibrate on sprite.
	/// </summary>
	private const string _VIBRATE_ON = "icon_options_vibrateon";

	/// <summary>
	/// The vibrate off sprite.
	/// </summary>
	private const string _VIBRATE_OFF = "icon_options_vibrateoff";

	/// <summary>
	/// The google play sprite.
	/// </summary>
	private const string _GOOGLE_PLAY = "icon_options_googleplay";

	/// <summary>
	/// The game center sprite.
	/// </summary>
	private const string _GAME_CENTER = "icon_options_gamecenter";

	private const string _GAME_CIRCLE = "icon_options_gamecircle";

	/// <summary>
	/// The video ad prize.
	/// </summary>
	private const int _VIDEOS_AD_PRIZE = 500;

	/// <summary>
	/// The video ad time.
	/// </summary>
	private const int _VIDEOS_AD_TIME = 60;

	/// <summary>
	/// The coins copy time.
	/// </summary>
	private const float _COINS_COPY_TIME = 1.4f;

	/// <summary>
	/// The single copy time.
	/// </summary>
	private const float _SINGLE_COPY_TIME = 1.1f;

	private readonly Dictionary<ELANGUAGE, string> _LOCALIZATION_STRINGS = new Dictionary<ELANGUAGE, string> {
		{ELANGUAGE.CHINESE, "zh_cn"},
		{ELANGUAGE.DUTCH, "nl_nl"},
		{ELANGUAGE.ENGLISH, "en_gb"},
		{ELANGUAGE.FRENCH, "fr_fr"},
		{ELANGUAGE.PORTUGUESE, "pt_pt"},
		{ELANGUAGE.PORTUGUESE_BR, "pt_br"},
		{ELANGUAGE.SPANISH, "es_es"}};

	#endregion

	#region Public Fields

	/// <summary>
	/// The credits menu.
	/// </summary>
	public KineticSlider creditsMenu;

	/// <summary>
	/// The flag.
	/// </summary>
	public tk2dSprite flag;

	/// <summary>
	/// The music icon.
	/// </summary>
	public tk2dSprite music;

	/// <summary>
	/// The effects icon.
	/// </summary>
	public tk2dSprite effects;
	
	/// <summary>
	/// The vibrate icon.
	/// </summary>
	public tk2dSprite vibrate;

	/// <summary>
	/// The code icon.
	/// </summary>
	public tk2dSprite code;

	/// <summary>
	/// The social icon.
	/// </summary>
	public tk2dSprite social;

	/// <summary>
	/// The game version.
	/// </summary>
	public tk2dTextMesh gameVersion;

	/// <summary>
	/// The code text.
	/// </summary>
	public tk2dTextMesh codeText;

	/// <summary>
	/// The animation buttons.
	/// </summary>
	public Animator[] animationButtons;
	
	/// <summary>
	/// The rotation icon.
	/// </summary>
	public GameObject rotationIcon;

	/// <summary>
	/// The black screen.
	/// </summary>
	public GameObject blackScreen;
	
	/// <summary>
	/// The video ad.
	/// </summary>
	public GameObject videoAdOn;
	public GameObject videoAdOff;
	
	/// <summary>
	/// The ad time label.
	/// </summary>
	public tk2dTextMesh adTime;

	#endregion

	#region Private Fields

	/// <summary>
	/// The time until the next video ad.
	/// </summary>
	private DateTime _videoAdTime;

	/// <summary>
	/// Flags if the options menu is animating.
	/// </summary>
	private bool _animating;

	#endregion

	#region Setup and Destroy

	/// <summary>
	/// Start this instance and intializes the menu content.
	/// </summary>
	private void Start()
	{
		flag.SetSprite(SmashTime_LanguageManager.FLAG_SPRITES[LanguageManager.Instance.CurrentLanguage]);
		gameVersion.text = "v" + PlayerData.GameVersion;
		gameVersion.Commit();
	}
	
	/// <summary>
	/// Raises the enable event.
	/// Adds events of the plugins and sets the menus state.
	/// </summary>
	private void OnEnable()
	{
		SocialNetworkPlugin.EventConnected += UpdateSocial;
		AdvertisingPlugin.VideoCompleted += VideoWatched;
		CloseCredits();
		
		// Ad timer
		_animating = false;
		_videoAdTime = PlayerData.MapVideoAd;
		TimeSpan timeDif = _videoAdTime - DateTime.Now;
		if (timeDif.TotalSeconds > 0) {
			adTime.text = string.Format("{0:00}:{1:00}", timeDif.Minutes, timeDif.Seconds);
			videoAdOff.SetActive(true);
			videoAdOn.SetActive(false);
		} else {
			adTime.text = "+" + _VIDEOS_AD_PRIZE;
			videoAdOff.SetActive(false);
			videoAdOn.SetActive(true);
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// Removes plugin events.
	/// </summary>
	private void OnDisable()
	{
		SocialNetworkPlugin.EventConnected -= UpdateSocial;
		AdvertisingPlugin.VideoCompleted -= VideoWatched;

		for (int i = 0; i < animationButtons.Length; i++) {
			iTween.Stop(animationButtons[i].gameObject);
			animationButtons[i].gameObject.SetActive(false);
			Vector3 temp = animationButtons[i].transform.localPosition;
			temp.y = 0f;
			animationButtons[i].transform.localPosition = temp;
		}
		blackScreen.SetActive(false);
		
		iTween.Stop(rotationIcon);
		Vector3 euler = rotationIcon.transform.localRotation.eulerAngles;
		euler.z = 0f;
		rotationIcon.transform.localRotation = Quaternion.Euler(euler);
	}
	
	#endregion
	
	#region Update and Draw

	/// <summary>
	/// Raises the update event.
	/// Updates the video ad timer.
	/// </summary>
	private void Update() {
		TimeSpan timeDif = _videoAdTime - DateTime.Now;
		if (timeDif.TotalSeconds > 0) {
			adTime.text = string.Format("{0:00}:{1:00}", timeDif.Minutes, timeDif.Seconds);
		} else if (videoAdOff.activeInHierarchy) {
			adTime.text = "+" + _VIDEOS_AD_PRIZE;
			videoAdOff.SetActive(false);
			videoAdOn.SetActive(true);
		}
	}
	
	#endregion

	#region Button Callbacks

	/// <summary>
	/// Selects the next language
	/// </summary>
	public void LanguageClick()
	{
		int newIndex = SmashTime_LanguageManager.SUPPORTED_LANGUAGES.IndexOf(LanguageManager.Instance.CurrentLanguage) + 1;
		newIndex = newIndex >= SmashTime_LanguageManager.SUPPORTED_LANGUAGES.Count ? 0 : newIndex;
		ELANGUAGE newLanguage = SmashTime_LanguageManager.SUPPORTED_LANGUAGES[newIndex];
		LanguageManager.Instance.CurrentLanguage = newLanguage;
		
		flag.SetSprite(SmashTime_LanguageManager.FLAG_SPRITES[newLanguage]);
		if (PlayerData.UserProfile != null) {
			LanguageManager.Instance.SetText(20047, codeText);
		} else {
			LanguageManager.Instance.SetText(20062, codeText);
		}
	}
	
	/// <summary>
	/// Mutes/Resumes the music.
	/// </summary>
	public void MusicClick()
	{
		bool status = PlayerData.MusicMuted;
		status = !status;
		PlayerData.MusicMuted = status;

		if (status) {
			SoundManager.Instance.Pause(ESOUND_TYPE.MUSIC);
		} else {
			SoundManager.Instance.Resume(ESOUND_TYPE.MUSIC);
		}
		music.SetSprite(PlayerData.MusicMuted ? _MUSIC_OFF : _MUSIC_ON);
	}

	/// <summary>
	/// Mutes/Resumes the sound effects.
	/// </summary>
	public void EffectsClick()
	{
		bool status = PlayerData.SoundFXMuted;
		status = !status;
		PlayerData.SoundFXMuted = status;

		if (status) {
			SoundManager.Instance.Pause(ESOUND_TYPE.FX);
		} else {
			SoundManager.Instance.Resume(ESOUND_TYPE.FX);
		}
		effects.SetSprite(PlayerData.SoundFXMuted ? _EFFECTS_OFF : _EFFECTS_ON);
	}

	/// <summary>
	/// Enables/Disables the vibrations.
	/// </summary>
	public void VibrateClick()
	{
		PlayerData.Vibrate = !PlayerData.Vibrate;

		vibrate.SetSprite(PlayerData.Vibrate ? _VIBRATE_ON : _VIBRATE_OFF);
	}

	/// <summary>
	/// Connects to the iOS alike game services if the user is not logged in. If the player is logged in,
	/// the player will log out.
	/// </summary>
	public void SocialClick()
	{
		if (PlayerData.UserProfile == null) {
			SocialNetworkPlugin.Instance.Connect();
		} else {
			SocialNetworkPlugin.Instance.Disconnect();
			social.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
			PlayerData.UserProfile = null;
		}
	}

	/// <summary>
	/// Updates the log icon.
	/// </summary>
	private void UpdateSocial() {
		if (PlayerData.UserProfile != null) {
			social.color = Color.white;
		}
	}

	/// <summary>
	/// Opens the default mail client in order to send feedback.
	/// </summary>
	public void FeedbackClick()
	{
		Application.OpenURL("mailto:feedback@studio.example?subject="+WWW.EscapeURL("Smash Time Feedback").Replace("+","%20"));
	}
	
	/// <summary>
	/// Shows the achievements.
	/// </summary>
	public void AchievementsClick()
	{
		GameServicesManager.Instance.ShowAchievemets();
	}
	
	/// <summary>
	/// Opens the credits menu.
	/// </summary>
	public void CreditsClick()
	{
		creditsMenu.gameObject.SetActive(true);
		KineticSlider menu = creditsMenu.GetComponent<KineticSlider>();
		Vector3 pos = menu.kineticObject.localPosition;
		pos.y = menu.minLimit.y;
		menu.kineticObject.localPosition = pos;
		
		tk2dTextMesh text = menu.kineticObject.GetComponent<tk2dTextMesh>();
		menu.maxLimit.y = text.GetEstimatedMeshBoundsForString(text.text).size.y/2f;
	}
	
	/// <summary>
	/// Closes the credits menu.
	/// </summary>
	private void CloseCredits()
	{
		Animation anim = creditsMenu.GetComponent<Animation>();
		anim.Play("CreditsMenu Exit");
		SystemManager.Instance.TimeExecution(anim["CreditsMenu Exit"].length, delegate() {
			if (creditsMenu != null)
			{
				creditsMenu.gameObject.SetActive(false);
			}
		});
	}

	/// <summary>
	/// Shows/Hides the options animation.
	/// </summary>
	public void OptionsClick()
	{
		if (_animating) {
			return;
		}
		_animating = true;
		if (animationButtons[1].gameObject.activeInHierarchy) {
			// Moves the options buttons down
			int count = 0;
			for (int i = 0; i < animationButtons.Length; i++) {
				int temp = i;
				if (!animationButtons[i].gameObject.activeInHierarchy)
				{
					continue;
				}

				count++;

				animationButtons[i].SetTrigger("Exit");
				iTween.Stop(animationButtons[i].gameObject);
				SystemManager.Instance.EndFrameExecution(delegate() {
					iTween.MoveTo(animationButtons[temp].gameObject, iTween.Hash("y", 0, "islocal", true, "delay", (count-temp-1)*0.05f+0.25f, "time", (temp+1)*0.05f, "easetype", iTween.EaseType.linear, "oncomplete", "DisableObject", "oncompletetarget", gameObject, "oncompleteparams", animationButtons[temp].gameObject));
				});
			}
			blackScreen.SetActive(false);

			iTween.Stop(rotationIcon);
			SystemManager.Instance.EndFrameExecution(delegate() {
				Vector3 euler = rotationIcon.transform.localRotation.eulerAngles;
				iTween.RotateAdd(rotationIcon, iTween.Hash("z", 360f - euler.z, "time", (count+1)*0.05f+0.25f, "easetype", iTween.EaseType.linear, "oncomplete", "AnimationCallback", "oncompletetarget", gameObject));
			});
		} else {
			// Sets the state of the buttons
			music.SetSprite(PlayerData.MusicMuted ? _MUSIC_OFF : _MUSIC_ON);
			effects.SetSprite(PlayerData.SoundFXMuted ? _EFFECTS_OFF : _EFFECTS_ON);
			vibrate.SetSprite(PlayerData.Vibrate ? _VIBRATE_ON : _VIBRATE_OFF);
			social.color = PlayerData.UserProfile == null ? new Color(1.0f, 1.0f, 1.0f, 0.5f) : Color.white;
			
			// Moves the options buttons up
			int count = 0;
			for (int i = 0; i < animationButtons.Length; i++) {
				count++;
				animationButtons[i].gameObject.SetActive(true);
				int temp = i;
				iTween.Stop(animationButtons[i].gameObject);
				SystemManager.Instance.EndFrameExecution(delegate() {
					iTween.MoveTo(animationButtons[temp].gameObject, iTween.Hash("y", -1.2f*temp-1.5f, "islocal", true, "time", (temp+1)*0.08f, "easetype", iTween.EaseType.linear, "oncomplete", "PlayAnimation", "oncompletetarget", gameObject, "oncompleteparams", animationButtons[temp]));
				});
			}
			blackScreen.SetActive(true);

			iTween.Stop(rotationIcon);
			SystemManager.Instance.EndFrameExecution(delegate() {
				Vector3 euler = rotationIcon.transform.localRotation.eulerAngles;
				iTween.RotateAdd(rotationIcon, iTween.Hash("z", euler.z - 360f, "time", count*0.08f+0.3f, "easetype", iTween.EaseType.linear, "oncomplete", "AnimationCallback", "oncompletetarget", gameObject));
			});
		}
	}

	/// <summary>
	/// Disables a button next to the main one when in the state off.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void DisableObject(GameObject obj)
	{
		obj.SetActive(false);
	}
	
	/// <summary>
	/// Plays the button show animation of the sound and game service buttons.
	/// </summary>
	/// <param name="obj">Object.</param>
	private void PlayAnimation(Animator obj) {
		obj.SetTrigger("Enter");
	}

	/// <summary>
	/// Checks if the ad is available or if not displays a message of how much time has to wait.
	/// </summary>
	private void VideoAdClicked() {
		TimeSpan timeDif = _videoAdTime - DateTime.Now;
		if (timeDif.TotalSeconds > 0) {
			MainNotification.Instance.ActivateTextNotification(4003, 4004, false, false, 506, 10035, null, false, -1, null, timeDif.Minutes + ":" + timeDif.Seconds.ToString("00"));
		} else {
			AdvertisingPlugin.Instance.DisplayVideo();
		}
	}

	/// <summary>
	/// Registers in the analytics the admob video as watched.
	/// </summary>
	private void VideoWatched()
	{
		videoAdOn.SetActive(false);
		videoAdOff.SetActive(true);
		adTime.text = _VIDEOS_AD_TIME + ":00";
		_videoAdTime = DateTime.Now.AddMinutes(_VIDEOS_AD_TIME);
		PlayerData.MapVideoAd = _videoAdTime;
		MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, videoAdOn.transform.position, _VIDEOS_AD_PRIZE, _COINS_COPY_TIME, _SINGLE_COPY_TIME, false);
		PlayerData.Coins += _VIDEOS_AD_PRIZE;
		Dictionary<string, string> attrDic = new Dictionary<string, string>();
		Dictionary<string, double> metricsDic = new Dictionary<string, double>();
		attrDic.Add("a_site", "map menu");
		metricsDic.Add("m_coins_won", _VIDEOS_AD_PRIZE);
		metricsDic.Add("m_gems_won", 0);
		AnalyticsPlugin.Instance.RegisterEvent("ad_watched", attrDic, metricsDic);
	}

	#endregion
	
	#region Private Methods
	
	private void AnimationCallback()
	{
		_animating = false;
	}
	
	#endregion
}

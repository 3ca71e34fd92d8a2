/*
 * Runs one in-scene notification panel with five variants (text, energy, buy, store, hero) and can
 * also spawn a separate event-end prefab. Each panel's Activate method hides the other panels,
 * places and animates the shared character anchor, subscribes Close to the Android back event and
 * pushes its panel onto _openedHistory. Close pops the top entry. If an energy, hero, store or buy
 * panel lies beneath, Close rebuilds it by calling its Activate method again with the stored
 * fields _storeNotificationCoins, _notificationHero, _buyingPack and _buyingHero. Button handlers
 * read that same stored purchase state and the currencies in PlayerData. Instance is a scene
 * singleton that is found lazily and cleared on destroy.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MainNotification : MonoBehaviour 
{	
	
	#region Consts
	/// <summary>
	/// Resources path of the prefab that ActivateEventEndNotification instantiates.
	/// </summary>
	const string _EVENT_END_PATH = "RuntimePrefabs/UI/EventEnd Notification";
	/// <summary>
	/// Coin price of an energy refill, compared against PlayerData.Coins in RefillEnergy.
	/// </summary>
	const int _ENERGY_REFILL_COST = 4000;
	/// <summary>
	/// Energy granted per completed video; the video button also shows it, as "x1".
	/// </summary>
	const int _ENERGY_VIDEO_VALUE = 1;
	/// <summary>
	/// Z rotation of the character anchor in degrees. Left-placed panels (x = -4.5) use it as is
	/// (-15); right-placed panels negate it to +15.
	/// </summary>
	const int _DORRAVIA_BASE_ROTATION = -15;
	#endregion
	#region Vars
	#region Public parameters
	/// <summary>
	/// Parent transform of the hero preview; HeroSelected and Close find the Hero component among
	/// its children.
	/// </summary>
	public Transform heroPosition;
	public GameObject dorraviaIdle;
	public GameObject dorraviaSad;
	/// <summary>
	/// One anchor shared by every panel and repositioned on each open. The sign of startMove.x is
	/// forced per side, and exitMove.x copies it, so entry and exit use the same horizontal offset.
	/// </summary>
	public AnimatedUI dorraviaAnchorAnimUi;
	
	/// <summary>
	/// The buy panel shows either coinsPack (pack purchase) or imageRef (hero skin image), never
	/// both.
	/// </summary>
	public tk2dSprite coinsPack;
	public tk2dSprite imageRef;
	
	public GameObject textNotification;
	public GameObject energyNotification;
	public GameObject buyNotification;
	public GameObject storeNotification;
	public GameObject heroNotification;
	
	public tk2dTextMesh textNotification_Title;
	public tk2dTextMesh textNotification_Text;
	public tk2dTextMesh textNotification_Button;
	public tk2dTextMesh textNotification_Back;
	public tk2dTextMesh textNotification_UpperButton;
	
	public tk2dTextMesh buyNotification_Text;
	public tk2dTextMesh buyNotification_CoinsPrice;
	public tk2dTextMesh buyNotification_GemsPrice;
	
	public tk2dTextMesh storeNotification_Title;
	public tk2dTextMesh storeNotification_Text;
	
	public tk2dTextMesh energyNotification_Title;
	public tk2dTextMesh energyNotification_Text;
	public tk2dTextMesh energyNotification_Button;
	public tk2dTextMesh energyVideo_Text;
	
	public tk2dTextMesh heroNotification_Title;
	public tk2dTextMesh heroNotification_Text;
	public tk2dTextMesh heroNotification_SelectButton;
	public tk2dTextMesh heroNotification_BuyButton;
	
	/// <summary>
	/// Animated elements of each panel; the Exit*Animation methods below play their exit
	/// animations.
	/// </summary>
	public AnimatedUI heroButton;
	public AnimatedUI heroBallon;
	public AnimatedUI heroBack;
	
	public AnimatedUI textButton;
	public AnimatedUI textBallon;
	public AnimatedUI textBack;
	public AnimatedUI textUpperButton;
	
	public AnimatedUI buyButton;
	public AnimatedUI buyBallon;
	public AnimatedUI buyBack;
	
	public AnimatedUI energyButton;
	public AnimatedUI energyVideo;
	public AnimatedUI energyBallon;
	public AnimatedUI energyBack;
	
	public AnimatedUI storeButton;
	public AnimatedUI storeBallon;
	public AnimatedUI storeBack;

	#endregion
	#region Private parameters
	/// <summary>
	/// Both callbacks fall back to Close when the caller passes null.
	/// </summary>
	private Action _buttonCallback;
	private Action _upperButtonCallback;
	/// <summary>
	/// Stack of open panel GameObjects, with the topmost last. The same panel can appear more than
	/// once, and each entry owns one Close subscription on the back event.
	/// </summary>
	private List<GameObject> _openedHistory;
	/// <summary>
	/// BuyItem checks this before _buyingPack; both buy activators here set it to null.
	/// </summary>
	private HeroSlot _buyingSkin;
	/// <summary>
	/// A null _buyingPack, with no skin, sends BuyItem and Close down the hero-purchase path using
	/// _buyingHero.
	/// </summary>
	private GameItem _buyingPack;
	private EHERO_TYPE _buyingHero;
	/// <summary>
	/// Hero shown in the hero panel, kept so Close can rebuild that panel.
	/// </summary>
	private EHERO_TYPE _notificationHero;
	/// <summary>
	/// Coins-or-not flag, kept so Close can rebuild the store panel with the same texts.
	/// </summary>
	private bool _storeNotificationCoins;
	#endregion
	#region Public references
	/// <summary>
	/// Current hero preview instance; it is destroyed before a new one is created.
	/// </summary>
	private Hero _heroNotificationHero;
	private static MainNotification _instance;
	
	/// <summary>
	/// Raised in BuyItem before the pack's coins are added to PlayerData.Coins.
	/// </summary>
	public static event Action<GameItem> PackBought;
	#endregion
	#region Accessors
	public bool Opened 
	{ 
		get { return _openedHistory.Count > 0; }
	}
	/// <summary>
	/// The object cast makes this a plain reference check that bypasses UnityEngine.Object's
	/// overloaded ==, so only a true null triggers the FindObjectOfType scene search. OnDestroy
	/// resets the field so the next access searches again.
	/// </summary>
	public static MainNotification Instance 
	{ 
		get { return _instance = (object)_instance == null ? FindObjectOfType(typeof(MainNotification)) as MainNotification : _instance; }
	}	
	#endregion
	#endregion	
	
	#region Unity methods   
	void Awake()
	{
		// Every Activate method and Opened depend on this list, so none of them may run before
		// Awake.
		_openedHistory = new List<GameObject>();
	}
	void OnEnable()
	{
		// The ad callback is only heard while this component is enabled; videos that finish while
		// it is disabled grant nothing.
		AdvertisingPlugin.VideoCompleted += VideoCompleted;
	}
	void OnDisable()
	{
		AdvertisingPlugin.VideoCompleted -= VideoCompleted;
	}
	void OnDestroy()
	{
		_instance = null;
	}
	#endregion	
	
	/// <summary>
	/// Localized overload: the title and text come from LanguageManager IDs, and textArgs fill the
	/// placeholders in the text.
	/// </summary>
	public void ActivateTextNotification(int titleId, int textId, bool sadDorravia = false, bool buttonOn = true, int buttonId = 506, int backId = 10035, Action callback = null, bool upperButtonOn = false, int upperButtonId = -1, Action upperCallback = null, params string[] textArgs)
	{
		LanguageManager.Instance.SetText(titleId, textNotification_Title);
		LanguageManager.Instance.SetText(textId, textNotification_Text, textArgs);
		ActivateTextNotification(sadDorravia, buttonOn, buttonId, backId, callback, upperButtonOn, upperButtonId, upperCallback);
	}
	/// <summary>
	/// Raw-string overload. The text goes through String.Format even when textArgs is empty, so
	/// braces in it are read as format items. Scale is reset before Commit rebuilds each mesh.
	/// </summary>
	public void ActivateTextNotification(string title, string text, bool sadDorravia = false, bool buttonOn = true, int buttonId = 506, int backId = 10035, Action callback = null, bool upperButtonOn = false, int upperButtonId = -1, Action upperCallback = null, params string[] textArgs)
	{
		textNotification_Title.text = title;
		textNotification_Title.scale = Vector3.one;
		textNotification_Title.Commit();
		textNotification_Text.text = String.Format(text, textArgs);
		textNotification_Text.scale = Vector3.one;
		textNotification_Text.Commit();
		ActivateTextNotification(sadDorravia, buttonOn, buttonId, backId, callback, upperButtonOn, upperButtonId, upperCallback);
	}
	/// <summary>
	/// Shared setup for both text overloads; the public overloads have already set the title and
	/// body.
	/// </summary>
	private void ActivateTextNotification(bool sadDorravia = false, bool buttonOn = true, int buttonId = 506, int backId = 10035, Action callback = null, bool upperButtonOn = false, int upperButtonId = -1, Action upperCallback = null)
	{
		InputManager.EventAndroidBack += Close;
		_openedHistory.Add(textNotification);
		// With a null callback the main button falls back to Close, and TextButtonClicked has
		// already called Close once before invoking it.
		_buttonCallback = callback == null ? Close : callback;
		_upperButtonCallback = upperCallback == null ? Close : upperCallback;
		
		buyNotification.SetActive(false);
		energyNotification.SetActive(false);
		storeNotification.SetActive(false);
		
		textNotification.SetActive(true);
		heroNotification.SetActive(false);
		
		dorraviaIdle.SetActive(!sadDorravia);
		dorraviaSad.SetActive(sadDorravia);
		// Text panel: the anchor sits on the left at (-4.5, -1) with a negative start offset.
		dorraviaAnchorAnimUi.startMove.x = -Mathf.Abs(dorraviaAnchorAnimUi.startMove.x);
		dorraviaAnchorAnimUi.exitMove.x = dorraviaAnchorAnimUi.startMove.x;
		dorraviaAnchorAnimUi.transform.localPosition = new Vector3(-4.5f, -1f, dorraviaAnchorAnimUi.transform.localPosition.z);
		dorraviaAnchorAnimUi.transform.localEulerAngles = Vector3.forward * _DORRAVIA_BASE_ROTATION;
		dorraviaAnchorAnimUi.ResetData();
		dorraviaAnchorAnimUi.AnimatedUIStart(true);
		
		// Inactive buttons are skipped by ExitTextAnimation, so hiding them here also keeps them
		// out of the exit sequence.
		if(buttonOn)
		{
			textButton.gameObject.SetActive(true);
			LanguageManager.Instance.SetText(buttonId, textNotification_Button);
		}
		else
			textButton.gameObject.SetActive(false);
		
		if(upperButtonOn)
		{
			textUpperButton.gameObject.SetActive(true);
			LanguageManager.Instance.SetText(upperButtonId, textNotification_UpperButton);
		}
		else
			textUpperButton.gameObject.SetActive(false);
		
		LanguageManager.Instance.SetText(backId, textNotification_Back);
	}
	/// <summary>
	/// Hides every in-scene panel and spawns a prefab instead. Nothing is pushed onto
	/// _openedHistory and Close is not subscribed, so Opened, Close and CloseAll do not track it.
	/// </summary>
	public void ActivateEventEndNotification(int eventId, int rank, EHERO_TYPE hero)
	{
		buyNotification.SetActive(false);
		energyNotification.SetActive(false);
		storeNotification.SetActive(false);
		textNotification.SetActive(false);
		heroNotification.SetActive(false);
		
		EventEndNotification n = Instantiate(Resources.Load(_EVENT_END_PATH) as GameObject).GetComponent<EventEndNotification>();
		n.SetInfo(eventId, rank, hero);
	}
	/// <summary>
	/// Hero panel: the anchor goes to the right at (4.75, 4.5) with a positive start offset and +15
	/// degrees of rotation.
	/// </summary>
	public void ActivateHeroNotification(EHERO_TYPE hero)
	{
		buyNotification.SetActive(false);
		energyNotification.SetActive(false);
		storeNotification.SetActive(false);
		
		textNotification.SetActive(false);
		heroNotification.SetActive(true);
		
		dorraviaIdle.SetActive(true);
		dorraviaSad.SetActive(false);
		dorraviaAnchorAnimUi.startMove.x = Mathf.Abs(dorraviaAnchorAnimUi.startMove.x);
		dorraviaAnchorAnimUi.exitMove.x = dorraviaAnchorAnimUi.startMove.x;
		dorraviaAnchorAnimUi.transform.localPosition = new Vector3(4.75f, 4.5f, dorraviaAnchorAnimUi.transform.localPosition.z);
		dorraviaAnchorAnimUi.transform.localEulerAngles = -Vector3.forward * _DORRAVIA_BASE_ROTATION;
		dorraviaAnchorAnimUi.ResetData();
		dorraviaAnchorAnimUi.AnimatedUIStart(true);
		
		InputManager.EventAndroidBack += Close;
		_openedHistory.Add(heroNotification);
		
		// Removes any earlier preview so only one Hero stays under heroPosition.
		if(_heroNotificationHero != null)
			Destroy(_heroNotificationHero.gameObject);
		
		string heroName = LanguageManager.Instance.GetText(HeroData.HERO_NAMES[hero][0]).Text;
		// Loads the skin prefab for the hero's current skin from Resources and starts the matching
		// bundle load as a coroutine alongside it.
		_heroNotificationHero = Instantiate(Resources.Load<Hero>(Hero.SkinPath(hero, PlayerData.GetCurrentSkin(hero)))) as Hero;
		StartCoroutine(BundleLoader.Instance.LoadHero(hero, PlayerData.GetCurrentSkin(hero)));
		_heroNotificationHero.PlayMenuAnimation(EHERO_ANIMATION.HAPPY);
		_heroNotificationHero.transform.parent = heroPosition;
		_heroNotificationHero.transform.localPosition = Vector3.zero;
		_heroNotificationHero.transform.localScale = Vector3.one;
		// Moves the whole heroPosition subtree, including the new preview, onto the "UI" layer.
		SystemManager.SetLayerRecursive(heroPosition, LayerMask.NameToLayer("UI"));
		
		// An unlocked hero gets the select button; a locked hero gets the buy button with its
		// price.
		if (PlayerData.HeroUnlocked (hero)) {
			LanguageManager.Instance.SetText (30053, heroNotification_Title, heroName);
			LanguageManager.Instance.SetText (30054, heroNotification_Text, heroName);
			heroNotification_SelectButton.gameObject.SetActive (true);
			heroNotification_BuyButton.gameObject.SetActive (false);
			// The select button carries the hero as its enum integer in string form, for example
			// "3".
			heroButton.exitParamenter = ((int)hero).ToString ();
		} 
		else 
		{
			LanguageManager.Instance.SetText (30051, heroNotification_Title, heroName);
			LanguageManager.Instance.SetText (30052, heroNotification_Text, heroName);
			heroNotification_SelectButton.gameObject.SetActive (false);
			heroNotification_BuyButton.gameObject.SetActive (true);
			heroNotification_BuyButton.text = HeroData.HERO_COSTS [hero].ToString ();
			heroNotification_BuyButton.Commit ();
			// Locked heroes are dimmed to grey (75/255 per channel); HeroSelected sets the colour
			// back to white when the hero is bought.
			_heroNotificationHero.GetComponent<tk2dSprite> ().color = new Color (75f / 255f, 75f / 255f, 75f / 255f, 1.0f);
		}
		
		_notificationHero = hero;
	}
	/// <summary>
	/// Shows the energy tutorial instead when PlayerData asks for it. Otherwise it builds the
	/// energy panel for the current hero, choosing buttons and texts from current versus maximum
	/// energy.
	/// </summary>
	public void ActivateEnergyNotification()
	{
		if (PlayerData.ShowEnergyTutorial) 
		{
			GameObject tutorialPrefab = Instantiate(Resources.Load<GameObject>("RuntimePrefabs/Tutorial/MapTutorialScreen")) as GameObject;
			// The tutorial call runs one frame later through NextFramesExecution. This path
			// returns without pushing history or subscribing Close.
			SystemManager.Instance.NextFramesExecution(1, () => { tutorialPrefab.GetComponent<MapTutorialScreen>().ActivateEnergyTutorial(); });
			return;
		}
		
		EHERO_TYPE hero = PlayerData.CurrentHero;
		int currentEnergy = PlayerData.GetHeroEnergy(hero);
		
		SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_HEY, ESOUND_TYPE.FX);
		
		textNotification.SetActive(false);
		buyNotification.SetActive(false);
		storeNotification.SetActive(false);
		
		heroNotification.SetActive(false);
		
		dorraviaIdle.SetActive(true);
		dorraviaSad.SetActive(false);
		dorraviaAnchorAnimUi.startMove.x = Mathf.Abs(dorraviaAnchorAnimUi.startMove.x);
		dorraviaAnchorAnimUi.exitMove.x = dorraviaAnchorAnimUi.startMove.x;
		dorraviaAnchorAnimUi.transform.localPosition = new Vector3(4.5f, 4.5f, dorraviaAnchorAnimUi.transform.localPosition.z);
		dorraviaAnchorAnimUi.transform.localEulerAngles = -Vector3.forward * _DORRAVIA_BASE_ROTATION;
		dorraviaAnchorAnimUi.ResetData();
		dorraviaAnchorAnimUi.AnimatedUIStart(true);
		
		int maxEnergy = PlayerData.GetHeroMaxEnergy(hero);
		
		InputManager.EventAndroidBack += Close;
		_openedHistory.Add(energyNotification);
		
		// Must run before the layout step below, which tests activeInHierarchy and would find no
		// active buttons while the panel is inactive.
		energyNotification.SetActive(true);
		
		int titleId = 50;
		int textId = 53;
		
		
		// When energy is not full, the refill button shows the missing amount (max 5 and current 2
		// give "x3"). The video button appears only if an ad is available.
		if(currentEnergy != maxEnergy)
		{
			energyVideo.gameObject.SetActive(AdvertisingPlugin.Instance.VideoAvailable());
			energyButton.gameObject.SetActive(true);
			int refill = PlayerData.GetHeroMaxEnergy(hero) - currentEnergy;
			energyNotification_Button.text = "x" + refill;
			energyNotification_Button.Commit();
			energyVideo_Text.text = "x" + _ENERGY_VIDEO_VALUE;
			energyVideo_Text.Commit();
			textId = 53;
			// Title IDs: 52 or 57 at zero energy, 50 or 55 when partial, 51 or 56 when full.
			// ANIKI_BOBO always takes the second ID of each pair.
			if(currentEnergy == 0)
				titleId = hero == EHERO_TYPE.ANIKI_BOBO ? 57 : 52;
			else
				titleId = hero == EHERO_TYPE.ANIKI_BOBO ? 55 : 50;
		}
		else
		{
			energyVideo.gameObject.SetActive(false);
			energyButton.gameObject.SetActive(false);
			titleId = hero == EHERO_TYPE.ANIKI_BOBO ? 56 : 51;
			textId = 54;
		}
		
		// Stacks the visible buttons 3 units apart around y = -3: one button sits at -3, two sit
		// at -1.5 and -4.5.
		List<Transform> buttonElements = new List<Transform>();
		if(energyButton.gameObject.activeInHierarchy)
			buttonElements.Add(energyButton.transform);
		if(energyVideo.gameObject.activeInHierarchy)
			buttonElements.Add(energyVideo.transform);
		if(buttonElements.Count > 0)
		{
			Vector3 elementPosition = buttonElements[0].localPosition;
			elementPosition.y = -3f + (buttonElements.Count - 1) * 1.5f;
			buttonElements[0].localPosition = elementPosition;
			for(int i = 1; i < buttonElements.Count; ++i)
			{
				elementPosition.y -= 3f;
				buttonElements[i].localPosition = elementPosition;
			}
		}
		// The title receives the hero's localized name as its argument.
		LanguageManager.Instance.SetText(titleId, energyNotification_Title, LanguageManager.Instance.GetText(HeroData.HERO_NAMES[hero][0]).Text);
		LanguageManager.Instance.SetText(textId, energyNotification_Text);
		
		
	}
	/// <summary>
	/// Store panel: the coins flag picks text IDs 83/84 or 101/102, and the anchor sits on the left
	/// at (-4.5, 3.64).
	/// </summary>
	public void ActivateStoreNotification(bool coins)
	{
		_storeNotificationCoins = coins;
		
		SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_ANGRY, ESOUND_TYPE.FX);
		
		textNotification.SetActive(false);
		buyNotification.SetActive(false);
		energyNotification.SetActive(false);
		
		storeNotification.SetActive(true);
		heroNotification.SetActive(false);
		
		dorraviaIdle.SetActive(true);
		dorraviaSad.SetActive(false);
		dorraviaAnchorAnimUi.startMove.x = -Mathf.Abs(dorraviaAnchorAnimUi.startMove.x);
		dorraviaAnchorAnimUi.exitMove.x = dorraviaAnchorAnimUi.startMove.x;
		dorraviaAnchorAnimUi.transform.localPosition = new Vector3(-4.5f, 3.64f, dorraviaAnchorAnimUi.transform.localPosition.z);
		dorraviaAnchorAnimUi.transform.localEulerAngles = Vector3.forward * _DORRAVIA_BASE_ROTATION;
		dorraviaAnchorAnimUi.ResetData();
		dorraviaAnchorAnimUi.AnimatedUIStart(true);
		
		InputManager.EventAndroidBack += Close;
		_openedHistory.Add(storeNotification);
		
		LanguageManager.Instance.SetText(coins ? 83 : 101, storeNotification_Title);
		// While the store menu is already open, the go-to-store button is hidden and the body
		// reuses the title ID.
		if(MainHUD.Instance.storeMenu.gameObject.activeInHierarchy)
		{
			storeButton.gameObject.SetActive(false);
			LanguageManager.Instance.SetText(coins ? 83 : 101, storeNotification_Text);
		}
		else
		{
			storeButton.gameObject.SetActive(true);
			// The pack value is grouped with "#,0" and commas become spaces, so under a culture
			// with ',' grouping 12500 shows as "12 500".
			LanguageManager.Instance.SetText(coins ? 84 : 102, storeNotification_Text, PlayerData.CurrentPack.PackValue.ToString("#,0").Replace(',', ' '));
		}
	}
	/// <summary>
	/// Pack purchase: the shared setup runs first, then the pack text, the gem price string and the
	/// pack sprite are filled in. BuyItem later parses that price with int.Parse.
	/// </summary>
	public void ActivateBuyNotification(GameItem pack)
	{
		_buyingSkin = null;
		_buyingPack = pack;
		ActivateBuyNotification();
		LanguageManager.Instance.SetText(30030, buyNotification_Text, pack.PackValue.ToString("#,0").Replace(',', ' '));
		buyNotification_GemsPrice.text = pack.Price;
		coinsPack.SetSprite(pack.SpriteID);
	}
	/// <summary>
	/// Hero purchase: _buyingPack is set to null, which routes BuyItem and Close to _buyingHero.
	/// </summary>
	public void ActivateBuyNotification(EHERO_TYPE hero)
	{
		_buyingSkin = null;
		_buyingPack = null;
		_buyingHero = hero;
		ActivateBuyNotification();
		
		// Overrides the shared setup's defaults, which show the pack sprite, so this must come
		// after ActivateBuyNotification().
		coinsPack.gameObject.SetActive(false);
		imageRef.gameObject.SetActive(true);
		buyNotification_CoinsPrice.gameObject.SetActive(false);
		buyNotification_GemsPrice.gameObject.SetActive(true);
		buyNotification_GemsPrice.text = HeroData.HERO_COSTS[_buyingHero].ToString("#,0").Replace(',', ' ');
		LanguageManager.Instance.SetText(30031, buyNotification_Text, LanguageManager.Instance.GetText(HeroData.HERO_NAMES[hero][0]).Text);
		imageRef.SetSprite(Resources.Load<tk2dSpriteCollectionData>(HeroData.HERO_SKIN_COLLECTION[hero]), HeroData.HERO_SKIN_TEXTURE[hero][0]);
		// The coroutine runs on BundleLoader, so it belongs to that object rather than to this
		// one.
		BundleLoader.Instance.StartCoroutine(BundleLoader.Instance.LoadHeroSkins(hero));
	}
	/// <summary>
	/// Shared buy-panel setup. It shows the gem price and pack sprite by default and pushes the buy
	/// panel onto the history.
	/// </summary>
	private void ActivateBuyNotification()
	{
		SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_ANGRY, ESOUND_TYPE.FX);
		
		textNotification.SetActive(false);
		energyNotification.SetActive(false);
		storeNotification.SetActive(false);
		
		buyNotification.SetActive(true);
		heroNotification.SetActive(false);
		
		buyNotification_CoinsPrice.gameObject.SetActive(false);
		buyNotification_GemsPrice.gameObject.SetActive(true);
		coinsPack.gameObject.SetActive(true);
		imageRef.gameObject.SetActive(false);
		
		dorraviaIdle.SetActive(true);
		dorraviaSad.SetActive(false);
		
		
		dorraviaAnchorAnimUi.startMove.x = -Mathf.Abs(dorraviaAnchorAnimUi.startMove.x);
		dorraviaAnchorAnimUi.exitMove.x = dorraviaAnchorAnimUi.startMove.x;
		dorraviaAnchorAnimUi.transform.localPosition = new Vector3(-4.5f, 3.64f, dorraviaAnchorAnimUi.transform.localPosition.z);
		dorraviaAnchorAnimUi.transform.localEulerAngles = Vector3.forward * _DORRAVIA_BASE_ROTATION;
		dorraviaAnchorAnimUi.ResetData();
		dorraviaAnchorAnimUi.AnimatedUIStart(true);
		
		InputManager.EventAndroidBack += Close;
		_openedHistory.Add(buyNotification);
	}
	
	/// <summary>
	/// Pops every history entry one at a time through Close.
	/// </summary>
	public void ChangeHero()
	{
		CloseAll(false);
	}
	/// <summary>
	/// If Coins minus _ENERGY_REFILL_COST is at least zero, plays the refill sound, calls
	/// SetHeroEnergy for the current hero and closes the top panel.
	/// </summary>
	public void RefillEnergy()
	{
		if((PlayerData.Coins - _ENERGY_REFILL_COST) >= 0)
		{
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_ENERGY_FULL_REFILL, ESOUND_TYPE.FX);
			PlayerData.SetHeroEnergy(PlayerData.CurrentHero, 0, true);
			Close();
		}
		PlayerData.Coins -= _ENERGY_REFILL_COST;
	}
	/// <summary>
	/// Ad completion handler. It does nothing unless the energy panel is active; otherwise it adds
	/// _ENERGY_VIDEO_VALUE to the current hero's energy, logs an "ad_watched" event with zero coins
	/// and gems, and closes.
	/// </summary>
	public void VideoCompleted()
	{
		if(!energyNotification.activeInHierarchy)
			return;
		
		EHERO_TYPE hero = PlayerData.CurrentHero;
		PlayerData.SetHeroEnergy(hero, PlayerData.GetHeroEnergy(hero) + _ENERGY_VIDEO_VALUE, false);
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		Dictionary<string, double> measurements = new Dictionary<string, double>();
		parameters.Add("a_site", energyNotification.activeInHierarchy ? "energy notification" : "n/a");
		measurements.Add("m_coins_won", 0);
		measurements.Add("m_gems_won", 0);
		AnalyticsPlugin.Instance.RegisterEvent("ad_watched", parameters, measurements);

		Close();
	}
	/// <summary>
	/// Asks the advertising plugin to show a video; the reward arrives later through
	/// VideoCompleted.
	/// </summary>
	private void WatchVideo()
	{
		AdvertisingPlugin.Instance.DisplayVideo();
	}
	public void GoToStore()
	{
		MainHUD.Instance.OpenStore();
	}
	/// <summary>
	/// Checks the purchase kinds in order: skin, then pack, then hero. Each affordability test
	/// compares the gem balance against the price, for example 100 gems against a price of 30.
	/// </summary>
	public void BuyItem()
	{
		if(_buyingSkin != null)
		{
			// A skin is priced with HERO_COSTS of the slot's hero, and nothing happens if that
			// skin is already unlocked.
			int price = HeroData.HERO_COSTS[_buyingSkin.CurrentHero];
			if(PlayerData.GetUnlockedSkin(_buyingSkin.CurrentHero, _buyingSkin.CurrentSkin))
				return;
			int gems = PlayerData.Crystals;
			if((gems - price) >= 0)
			{
				Close();
			}
			PlayerData.Crystals = gems - price;
		}
		else if(_buyingPack != null)
		{
			int gems = PlayerData.Crystals;
			int price = int.Parse(_buyingPack.Price);
			if((gems - price) >= 0)
			{
				// Listeners hear about the pack before its PackValue is added to Coins.
				if(PackBought != null)
					PackBought(_buyingPack);
				PlayerData.Coins += _buyingPack.PackValue;
				Close();
			}
			PlayerData.Crystals = gems - price;
		}
		else
		{
			// An already unlocked hero returns at once. A successful buy unlocks skin 0, makes it
			// current and logs "hero_bought" with the gem cost.
			if(PlayerData.HeroUnlocked(_buyingHero))
				return;
			int gems = PlayerData.Crystals;
			if((gems - HeroData.HERO_COSTS[_buyingHero]) >= 0)
			{
				PlayerData.SetUnlockedSkin(_buyingHero, 0);
				PlayerData.SetCurrentSkin(_buyingHero, 0);
				Close();

				Dictionary<string, string> parameters = new Dictionary<string, string>();
				Dictionary<string, double> measurements = new Dictionary<string, double>();
				parameters.Add("a_hero_bought", _buyingHero.ToString());
				measurements.Add("m_gems_spent", HeroData.HERO_COSTS[_buyingHero]);
				measurements.Add("m_coins_spent", 0);
				AnalyticsPlugin.Instance.RegisterEvent("hero_bought", parameters, measurements);
			}
			PlayerData.Crystals = gems - HeroData.HERO_COSTS[_buyingHero];
		}
	}
	
	/// <summary>
	/// Each Exit*Animation skips inactive elements and any element already playing CLICKED, so a
	/// tapped button keeps its click animation. The anchor and the balloon always exit.
	/// </summary>
	public void ExitStoreAnimation()
	{
		if(storeBack.gameObject.activeInHierarchy && storeBack.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			storeBack.AnimatedUIExit();
		if(storeButton.gameObject.activeInHierarchy && storeButton.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			storeButton.AnimatedUIExit();
		dorraviaAnchorAnimUi.AnimatedUIExit();
		storeBallon.AnimatedUIExit();
	}
	public void ExitEnergyAnimation()
	{
		if(energyBack.gameObject.activeInHierarchy && energyBack.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			energyBack.AnimatedUIExit();
		if(energyButton.gameObject.activeInHierarchy && energyButton.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			energyButton.AnimatedUIExit();
		if(energyVideo.gameObject.activeInHierarchy && energyVideo.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			energyVideo.AnimatedUIExit();
		dorraviaAnchorAnimUi.AnimatedUIExit();
		energyBallon.AnimatedUIExit();
	}
	public void ExitHeroAnimation()
	{
		if(heroBack.gameObject.activeInHierarchy && heroBack.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			heroBack.AnimatedUIExit();
		// The hero button only exits from NONE, a stricter test than the CLICKED check used
		// elsewhere.
		if(heroButton.gameObject.activeInHierarchy && heroButton.CurrentAnimation == AnimatedUI.EANIMATION_TYPE.NONE)
			heroButton.AnimatedUIExit();
		dorraviaAnchorAnimUi.AnimatedUIExit();
		heroBallon.AnimatedUIExit();
	}
	public void ExitBuyAnimation()
	{
		if(buyBack.gameObject.activeInHierarchy && buyBack.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			buyBack.AnimatedUIExit();
		if(buyButton.gameObject.activeInHierarchy && buyButton.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			buyButton.AnimatedUIExit();
		dorraviaAnchorAnimUi.AnimatedUIExit();
		buyBallon.AnimatedUIExit();
	}
	public void ExitTextAnimation()
	{
		if(textBack.gameObject.activeInHierarchy && textBack.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			textBack.AnimatedUIExit();
		if(textButton.gameObject.activeInHierarchy && textButton.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			textButton.AnimatedUIExit();
		if(textUpperButton.gameObject.activeInHierarchy && textUpperButton.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
			textUpperButton.AnimatedUIExit();
		dorraviaAnchorAnimUi.AnimatedUIExit();
		textBallon.AnimatedUIExit();
	}
	
	/// <summary>
	/// Works on the preview Hero under heroPosition. If it is already current, nothing happens; if
	/// unlocked, it is selected; if affordable, it is unlocked and selected. Otherwise the panel's
	/// exit animations play.
	/// </summary>
	public void HeroSelected()
	{
		Hero hero = heroPosition.GetComponentInChildren<Hero>();
		if (PlayerData.CurrentHero == hero.HeroType)
			return;
		else if (PlayerData.HeroUnlocked(hero.HeroType)) 
		{
			PlayerData.CurrentHero = hero.HeroType;
			hero.PlayMenuAnimation(EHERO_ANIMATION.SELECTED);
			// Waits one second so the SELECTED animation can play before the button exits.
			SystemManager.Instance.TimeExecution(1.0f, () => { heroButton.AnimatedUIExit(true);  });
		}
		else if ((PlayerData.Crystals - HeroData.HERO_COSTS[hero.HeroType]) >= 0) 
		{
			PlayerData.UnlockHero(hero.HeroType);
			PlayerData.CurrentHero = hero.HeroType;
			// Undoes the grey tint that ActivateHeroNotification applies to locked heroes.
			hero.GetComponent<tk2dSprite>().color = new Color(255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f, 1.0f);
			hero.PlayMenuAnimation(EHERO_ANIMATION.UNLOCKED);
			heroNotification_BuyButton.gameObject.SetActive(false);
			
			SystemManager.Instance.TimeExecution(1.0f, () => { heroButton.AnimatedUIExit(true);	});
			PlayerData.Crystals -= HeroData.HERO_COSTS[hero.HeroType];
		}
		else
		{
			heroButton.AnimatedUIExit();
			ExitHeroAnimation();
			// The collider stays off for heroButton.exitTime, which blocks repeated taps during
			// the exit animation.
			heroButton.GetComponent<Collider2D>().enabled = false;
			SystemManager.Instance.TimeExecution(heroButton.exitTime, () 
			                                     => { heroButton.GetComponent<Collider2D>().enabled = true; 
				PlayerData.Crystals -= HeroData.HERO_COSTS[hero.HeroType];		});
		}
		
	}
	
	/// <summary>
	/// Close runs before the callback, so a callback that opens another notification pushes it on
	/// top of whatever remains.
	/// </summary>
	public void TextButtonClicked()
	{
		Close();
		if(_buttonCallback != null)
			_buttonCallback();
	}
	public void TextUpperButtonClicked()
	{
		Close();
		if(_upperButtonCallback != null)
			_upperButtonCallback();
	}
	
	/// <summary>
	/// Does nothing on an empty history, so extra calls, for example from duplicate back-event
	/// subscriptions, are harmless.
	/// </summary>
	public void Close()
	{
		if(_openedHistory.Count == 0)
			return;
		InputManager.EventAndroidBack -= Close;
		_openedHistory[_openedHistory.Count - 1].SetActive(false);
		// The true argument also includes inactive children, so the preview is found even though
		// its panel was just hidden.
		if(_openedHistory[_openedHistory.Count - 1] == heroNotification)
		{
			Hero hero = heroPosition.GetComponentsInChildren<Hero>(true)[0];
			StartCoroutine(BundleLoader.Instance.UnloadHero(hero.HeroType, 0, false));
			Destroy(hero.gameObject);
		}
		_openedHistory.RemoveAt(_openedHistory.Count - 1);
		
		// The character is hidden here; rebuilding a lower panel shows it again.
		dorraviaIdle.SetActive(false);
		dorraviaSad.SetActive(false);
		
		// The lower entry is removed and its Activate method pushes it back and subscribes Close
		// again. The extra unsubscribe offsets this, so each entry keeps one subscription. For
		// example, with [store, hero], Close pops hero and ends with [store] and one subscription.
		if(_openedHistory.Count > 0)
		{
			GameObject lastNotification = _openedHistory[_openedHistory.Count - 1];
			if(lastNotification != textNotification) // reopened below, which adds its Close again
				InputManager.EventAndroidBack -= Close;
			if(lastNotification == energyNotification)
			{
				_openedHistory.Remove(lastNotification);
				ActivateEnergyNotification();
			}
			else if(lastNotification == heroNotification)
			{
				_openedHistory.Remove(lastNotification);
				if(_heroNotificationHero != null)
					Destroy(_heroNotificationHero.gameObject);
				ActivateHeroNotification(_notificationHero);
			}
			else if(lastNotification == storeNotification)
			{
				_openedHistory.Remove(lastNotification);
				ActivateStoreNotification(_storeNotificationCoins);
			}
			else if(lastNotification == buyNotification)
			{
				_openedHistory.Remove(lastNotification);
				// A buy panel is rebuilt as a pack purchase if _buyingPack is set, otherwise as a
				// purchase of _buyingHero.
				if(_buyingPack != null)
					ActivateBuyNotification(_buyingPack);
				else
					ActivateBuyNotification(_buyingHero);
			}
		}
	}
	/// <summary>
	/// With ignoreHistory, it drops one subscription per entry, hides only the top panel, clears
	/// the list without rebuilding lower panels, and the loop then has nothing to do. Without it,
	/// each Close pass shrinks the history by at least one until it is empty.
	/// </summary>
	public void CloseAll(bool ignoreHistory = false)
	{
		if(ignoreHistory)
		{
			dorraviaIdle.SetActive(false);
			dorraviaSad.SetActive(false);
			for(int i = 0; i < _openedHistory.Count; ++i)
				InputManager.EventAndroidBack -= Close;
			if(_openedHistory.Count > 0)
			{
				_openedHistory[_openedHistory.Count - 1].SetActive(false);
				if(_openedHistory[_openedHistory.Count - 1] == heroNotification)
				{
					StartCoroutine(BundleLoader.Instance.UnloadHero(_heroNotificationHero.HeroType, 0, false));
					Destroy(_heroNotificationHero.gameObject);
				}
				_openedHistory.Clear();
			}
		}
		while(_openedHistory.Count > 0)
			Close();
	}
}

/*
 * Drives the top heads-up display: the crystal and coin counters, the current hero's energy slots
 * and refill timer, and the hero portrait, whose sad or happy sprite depends on the energy level.
 * Values normally arrive through PlayerData events subscribed in OnEnable. During a prize
 * animation, the matching event is unsubscribed and each flying clone adds its share to the
 * counter when it lands. When the last overlapping animation of that type ends, the counter is set
 * from PlayerData again and the handler is re-subscribed. Show and Hide move the HUD vertically,
 * and Update uses that height to decide whether to refresh the timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Scene HUD component reached through the lazily found Instance; it also exposes the buttons that
/// open the skins, store and energy panels.
/// </summary>
public class MainHUD : MonoBehaviour {
	
	/// <summary>
	/// Seconds between timer refreshes in Update; CopiesAnimationCoroutine also uses it as the
	/// total time when given -1.
	/// </summary>
	private const float _UPDATE_TIME = 1f;
	/// <summary>
	/// Language text ID shown on the timer when energy is full.
	/// </summary>
	private const int _FULL_TEXT_ID = 10031;
	/// <summary>
	/// Clamp range for the number of flying clones spawned by one prize animation.
	/// </summary>
	private const int _MIN_ANIMATION_ELEMENTS = 1;
	private const int _MAX_ANIMATION_ELEMENTS = 10;
	/// <summary>
	/// Radius of the random detour point each clone passes through on its way to the target.
	/// </summary>
	private const float _OFFSET_PATH_RADIUS = 1.5F;
	/// <summary>
	/// Horizontal anchor offsets in pixels; the hero tab gets the negated value, so the two tabs
	/// sit mirrored.
	/// </summary>
	private const float _OFFSET_GAME_X = -8f;
	private const float _OFFSET_MENU_X = -120f;
	private const float _OFFSET_ALL_Y = -63f;
	private const float _CURRENCY_ANIM_TIME2 = 1f;
	private const float _SCALE_ANIM_VALUE = 1.7f;
	private const float _SCALE_ANIM_TIME = 0.2f;
	/// <summary>
	/// Keys of the dictionary that iTween passes back to ScaleAnimation when a clone arrives.
	/// </summary>
	private const string _KEY_COMPLETEDATA_OBJ = "gameobject";
	private const string _KEY_COMPLETEDATA_INC = "increment";
	private const string _KEY_COMPLETEDATA_TYPE = "type";
	private const ESOUND _COIN_ANIMATION_SOUND = ESOUND.FX_UI_PRIZECHEST_COINS;
	private const ESOUND _CRYSTAL_ANIMATION_SOUND = ESOUND.FX_UI_GAINDIAMONDS_1;
	private const ESOUND _ENERGY_ANIMATION_SOUND = ESOUND.FX_UI_PRIZECHEST_ENERGY;

	/// <summary>
	/// Raised after an energy change animation has had time to finish.
	/// </summary>
	public static event Action EventEnergyAnimationCompleted;
	
	public tk2dTextMesh crystalsCounter;
	public tk2dTextMesh coinsCounter;
	
	public tk2dSprite crystalIcon;
	public tk2dSprite coinIcon;
	
	public tk2dCameraAnchor storeTab;
	public tk2dCameraAnchor heroTab;
	
	public tk2dSprite chestSprite;
	
	/// <summary>
	/// One slot per possible energy point, indexed from zero; slots at or beyond the hero's max
	/// energy are hidden.
	/// </summary>
	public List<ParticleGlowAnimation> energySlots;
	public tk2dClippedSprite heroPortrait;
	public tk2dTextMesh timer;
	
	/// <summary>
	/// Per hero, x and y are the portrait's local position and z is the bottom clip value applied
	/// to the clipped sprite.
	/// </summary>
	private readonly Dictionary<EHERO_TYPE, Vector3> _HERO_PORTRAIT_HAPPY_POS = new Dictionary<EHERO_TYPE, Vector3>(){
		{EHERO_TYPE.AGNES, new Vector3(0f, -1.3f, 0.53f)},
		{EHERO_TYPE.ANIKI_BOBO, new Vector3(0f, -1.7f, 0.56f)},
		{EHERO_TYPE.HAKA, new Vector3(0.1f, -1.6f, 0.556f)},
		{EHERO_TYPE.ZOE, new Vector3(0f, -1.5f, 0.549f)},
		{EHERO_TYPE.HOGAR, new Vector3(0f, -1.6f, 0.558f)},
		{EHERO_TYPE.SEBASTIAN, new Vector3(-0.1f, -1.59f, 0.557f)},
		{EHERO_TYPE.TUCCA, new Vector3(0f, -1.2f, 0.52f)},
		{EHERO_TYPE.CATRINA, new Vector3(-0.2f, -1.2f, 0.52f)},
	};
	private readonly Dictionary<EHERO_TYPE, Vector3> _HERO_PORTRAIT_SAD_POS = new Dictionary<EHERO_TYPE, Vector3>(){
		{EHERO_TYPE.AGNES, new Vector3(0f, -1.3f, 0.53f)},
		{EHERO_TYPE.ANIKI_BOBO, new Vector3(-0.2f, -0.7f, 0f)},
		{EHERO_TYPE.HAKA, new Vector3(0.1f, -1.5f, 0.549f)},
		{EHERO_TYPE.ZOE, new Vector3(-0.3f, -1.2f, 0.522f)},
		{EHERO_TYPE.HOGAR, new Vector3(0f, -1.6f, 0.558f)},
		{EHERO_TYPE.SEBASTIAN, new Vector3(-0.2f, -1.9f, 0.585f)},
		{EHERO_TYPE.TUCCA, new Vector3(0f, -1f, 0.505f)},
		{EHERO_TYPE.CATRINA, new Vector3(-0.2f, -0.8f, 0f)},
	};
	
	/// <summary>
	/// Templates instantiated as the flying clones for each prize type.
	/// </summary>
	public GameObject dummyCoin;
	public GameObject dummyCrystal;
	public GameObject dummyEnergy;
	
	public StoreMenu storeMenu;
	public MeshRenderer maskRenderer;
	public NotificationIcon notificationIcon;
	
	private float _currentTime;
	/// <summary>
	/// Energy shown before an energy animation; each arriving clone advances it by one.
	/// </summary>
	private int _preAnimationEnergy;
	/// <summary>
	/// Number of running prize animations per type. The PlayerData handler for a type is
	/// re-attached only when its count drops back to zero.
	/// </summary>
	private Dictionary<EPRIZE_TYPE, int> _animationCounts;
	/// <summary>
	/// Hero whose skin bundle is loaded; _heroLoaded tells whether a previous bundle exists to
	/// unload.
	/// </summary>
	private EHERO_TYPE _currentHero;
	private bool _heroLoaded;
	private tk2dCameraAnchor _storeCamAnchor;
	private tk2dCameraAnchor _heroCamAnchor;
	private Coroutine _loadHeroCoroutine;
	
	private Transform _cacheTransform;
	
	private static MainHUD _instance;
	public static MainHUD Instance {
		get {
			// Cached after the first successful scene search.
			_instance = _instance ?? FindObjectOfType(typeof(MainHUD)) as MainHUD;
			return _instance;
		}
	}
	void Awake() {
		_animationCounts = new Dictionary<EPRIZE_TYPE, int>(){
			{EPRIZE_TYPE.CRYSTAL, 0},
			{EPRIZE_TYPE.COIN, 0},
			{EPRIZE_TYPE.ENERGY, 0},
		};
		
		_storeCamAnchor = storeTab.GetComponent<tk2dCameraAnchor>();
		_heroCamAnchor = heroTab.GetComponent<tk2dCameraAnchor>();
		
		_cacheTransform = transform;
	}

	// Use this for initialization
	void Start () {
		// An old value of -1 paints the slots directly without refill or waste animations.
		UpdateEnergy(PlayerData.CurrentHero, -1, PlayerData.GetHeroEnergy(PlayerData.CurrentHero));
		switch (Loader.CurrentScene) {
		case ESCENE.MENU:
			Show();
			SetColliders(true);
			break;
		case ESCENE.LEVEL:
		case ESCENE.ARENA:
			SetColliders(false);
			break;
			
		}
		// If loading already finished, EventLoadingComplete will not fire again, so the anchor
		// cameras are assigned here.
		if (!Loader.Instance.IsLoading)
			LoadingComplete();
	}
	void Update() {
		// Refreshes about once per second, and only while the HUD sits near y = 0; Hide moves it
		// to y = 50, which pauses the timer.
		if (_cacheTransform.position.y < 10 && Time.time - _currentTime > _UPDATE_TIME)
			UpdateTimeRemaining();
	}
	
	void OnEnable() {
		AchievementsManager.EventAchievementCompleted += AchievmentCompleted;
		
		Loader.EventLoadingComplete += LoadingComplete;
		Loader.EventStartLoading += LoadingStart;
		
		PlayerData.EventCrystalsUpdated += UpdateCrystals;
		PlayerData.EventCoinsUpdated += UpdateCoins;
		PlayerData.EventEnergyUpdated += UpdateEnergy;
		PlayerData.EventHeroChanged += UpdateHero;
		
		LanguageManager.LanguageChanged += SetFullText;
		
		// Syncs the display with current data, since events fired while disabled were missed.
		UpdateCrystals(PlayerData.Crystals);
		UpdateCoins(PlayerData.Coins);
		UpdateHero(PlayerData.CurrentHero);
	}
	
	void OnDisable() {
		AchievementsManager.EventAchievementCompleted -= AchievmentCompleted;
		
		Loader.EventLoadingComplete -= LoadingComplete;
		Loader.EventStartLoading -= LoadingStart;
		
		PlayerData.EventCrystalsUpdated -= UpdateCrystals;
		PlayerData.EventCoinsUpdated -= UpdateCoins;
		PlayerData.EventEnergyUpdated -= UpdateEnergy;
		PlayerData.EventHeroChanged -= UpdateHero;
		
		LanguageManager.LanguageChanged -= SetFullText;
	}

	public void OpenSkins()
	{
		if(Loader.CurrentScene == ESCENE.MENU)
		{
			// Skins are only reachable from the menu scene; other scenes ignore the call.
			MainNotification.Instance.CloseAll(false);
			MenuManager.Instance.ActivateSkinsMenu();
			notificationIcon.gameObject.SetActive(false);
		}
	}

	public void OpenStore()
	{
		// Does nothing if the store is already open. The menu scene opens it through MenuManager,
		// and other scenes activate it directly.
		if (storeMenu.gameObject.activeInHierarchy)
			return ;
		MainNotification.Instance.CloseAll(true);
		if(Loader.CurrentScene == ESCENE.MENU)
			MenuManager.Instance.ActivateMenu(storeMenu.gameObject);
		else
			storeMenu.gameObject.SetActive(true);
	}

	public void OpenEnergys()
	{
		// Ignored while the energy notification is already showing.
		if(MainNotification.Instance.energyNotification.activeSelf)
			return ;
		MainNotification.Instance.CloseAll(false);
		MainNotification.Instance.ActivateEnergyNotification();
	}

	/// <summary>
	/// Starts a prize animation. It detaches the PlayerData handler for the type so the counter
	/// only changes as clones land, picks target icons, plays a sound and launches the coroutine.
	/// </summary>
	public void CopiesAnimation(EPRIZE_TYPE type, Vector3 initPosition, int quantity, float fullTime = -1f, float singleTime = 2f, bool useOriginalZ = false) {
		GameObject[] targetObjects = null;
		GameObject cloneObject = null;
		switch (type) {
		case EPRIZE_TYPE.COIN:
			PlayerData.EventCoinsUpdated -= UpdateCoins;
			targetObjects = new GameObject[]{coinIcon.gameObject};
			cloneObject = dummyCoin;
			SmashTime_SoundManager.GetInstance().Play(_COIN_ANIMATION_SOUND, ESOUND_TYPE.FX);
			break;
		case EPRIZE_TYPE.CRYSTAL:
			PlayerData.EventCrystalsUpdated -= UpdateCrystals;
			targetObjects = new GameObject[]{crystalIcon.gameObject};
			cloneObject = dummyCrystal;
			SmashTime_SoundManager.GetInstance().Play(_CRYSTAL_ANIMATION_SOUND, ESOUND_TYPE.FX);
			break;
		case EPRIZE_TYPE.ENERGY:
			PlayerData.EventEnergyUpdated -= UpdateEnergy;
			// Targets the empty slots in order, one per unit of quantity. For example, energy 2 of
			// max 5 with quantity 2 gives slots 2 and 3.
			int quantityCpy = quantity;
			int currentEnergy = PlayerData.GetHeroEnergy(PlayerData.CurrentHero);
			int maxEnergy = PlayerData.GetHeroMaxEnergy(PlayerData.CurrentHero);
			_preAnimationEnergy = currentEnergy;
			List<GameObject> targetObjectsList = new List<GameObject>();
			for (int i = currentEnergy; i < maxEnergy; i++)
			{
				targetObjectsList.Add(energySlots[i].gameObject);
				if (--quantityCpy <= 0)
					break ;
			}
			// When energy is already full, no slot is empty, so the last visible slot (max - 1)
			// becomes the target.
			if (targetObjectsList.Count == 0)
				targetObjectsList.Add(energySlots[maxEnergy - 1].gameObject);
			targetObjects = targetObjectsList.ToArray();
			cloneObject = dummyEnergy;
			SmashTime_SoundManager.GetInstance().Play(_ENERGY_ANIMATION_SOUND, ESOUND_TYPE.FX);
			break;
		}
		if (targetObjects == null || targetObjects.Length == 0) return;
		// Forces the total time to exceed one clone's flight time, so the per-clone delay computed
		// later is positive; the default -1 always takes this branch.
		if (fullTime <= singleTime) {
			fullTime = singleTime + 0.01f;
		}
		// Counted here and decremented in EndAnimation, so overlapping animations re-attach the
		// handler only once the last one ends.
		_animationCounts[type]++;
		StartCoroutine(CopiesAnimationCoroutine(type, initPosition, quantity, fullTime, singleTime, useOriginalZ, targetObjects, cloneObject));
	}

	/// <summary>
	/// Refreshes the notification count. If the achievement is one of its hero's skin unlocks, it
	/// logs a skin_bought analytics event whose number is the index in that list.
	/// </summary>
	void AchievmentCompleted (GameAchievement achievment) {
		notificationIcon.SetCount();
		var achievmentsCompleted = HeroData.HERO_ACHIEVMENT_UNLOCK[((SmashTime_GameAchievement)achievment).HeroType];
		for (int i = 0; i < achievmentsCompleted.Count; i++) {
			if (achievmentsCompleted[i] == achievment.ID) {
				var parameters = new Dictionary<string, string>();
				var numbers = new Dictionary<string, double>();
				parameters.Add("a_hero_selected", ((SmashTime_GameAchievement)achievment).HeroType.ToString());
				numbers.Add("m_skin_selected", i);
				AnalyticsPlugin.Instance.RegisterEvent("skin_bought", parameters, numbers);
				break;
			}
		}
	}

	/// <summary>
	/// Spawns between 1 and 10 clones at initPosition. Each flies along a three-point path to a
	/// target, staggered in time, and the clones are destroyed after fullTime before EndAnimation
	/// restores normal updates.
	/// </summary>
	IEnumerator CopiesAnimationCoroutine (EPRIZE_TYPE type, Vector3 initPosition, int quantity, float fullTime, float animTime, bool useOriginalZ, GameObject[] targetObjects, GameObject cloneObject) {
		if (fullTime == -1)
			fullTime = _UPDATE_TIME;
		var instantiatedObjects = new List<GameObject>();
		// By default clones take the first target's depth, so they render in the icon's layer.
		if (!useOriginalZ)
			initPosition.z = targetObjects[0].transform.position.z;
		// Example: quantity 25 gives 10 clones carrying 25 / 10 = 2 each (integer division).
		// Quantity 0 still gives 1 clone, carrying 0.
		int animQuantity = Mathf.Max(Mathf.Min(quantity, _MAX_ANIMATION_ELEMENTS), _MIN_ANIMATION_ELEMENTS);
		int singleQuantity = quantity / animQuantity;
		// Spreads clone start times over the time left after one flight. With fullTime 3, animTime
		// 2 and 10 clones, the delay is 0.1, so the last clone starts at 0.9 and lands at 2.9.
		float delayTime = Mathf.Max(0, (fullTime - animTime) / animQuantity);
		yield return null;
		for (int i = 0; i < targetObjects.Length; i++) {
			// Removes any tween still running on the targets before clones arrive and trigger new
			// scale pulses.
			iTween.Stop(targetObjects[i]);
			var tweenComps = targetObjects[i].GetComponents<iTween>();
			for (int j = 0; j < tweenComps.Length; j++) {
				Destroy(tweenComps[j]);
			}
		}
		yield return null;
		for (int i = 0; i < animQuantity; i++) { // instantiate
			var animObject = (GameObject)Instantiate(cloneObject);
			animObject.GetComponent<tk2dBaseSprite>().color = Color.white;
			animObject.transform.position = initPosition;
			// The position is set before parenting, and assigning Transform.parent keeps world
			// position, so clones start at initPosition under the HUD.
			animObject.transform.parent = coinIcon.transform.parent;
			animObject.transform.localScale = Vector3.one;
			instantiatedObjects.Add(animObject);
		}
		yield return null;
		int objIndex = 0;
		var onCompleteData = new Dictionary<string, object>();
		for (int i = 0; i < animQuantity; i++) {
			onCompleteData = new Dictionary<string, object>();
			// When there are more clones than targets, the extra clones all go to the last target.
			objIndex = Mathf.Min(i, targetObjects.Length - 1);
			float randomAngle = UnityEngine.Random.Range(0f, 1f) * Mathf.PI * 2;
			Vector3 randomPoint = instantiatedObjects[i].transform.position + new Vector3(Mathf.Cos(randomAngle) * _OFFSET_PATH_RADIUS, Mathf.Sin(randomAngle) * _OFFSET_PATH_RADIUS, 0);
			Vector3[] path = new Vector3[]{
				instantiatedObjects[i].transform.position + Vector3.forward * 0.01F, 
				randomPoint + Vector3.forward * 0.01F, 
				targetObjects[objIndex].transform.position + Vector3.forward * 0.01F
			};
			// With useOriginalZ, the whole path stays at the starting depth instead of the 0.01
			// forward offset.
			if (useOriginalZ)
				for (int j = 0; j < path.Length; j++) {
					path[j].z = initPosition.z;
				}
			onCompleteData.Add(_KEY_COMPLETEDATA_OBJ, targetObjects[objIndex]);
			onCompleteData.Add(_KEY_COMPLETEDATA_INC, singleQuantity);
			onCompleteData.Add(_KEY_COMPLETEDATA_TYPE, type);
			// The tween time equals animTime, since delayTime * animQuantity was subtracted. On
			// arrival, iTween calls ScaleAnimation on this object with that clone's data.
			iTween.MoveTo(instantiatedObjects[i], iTween.Hash("path", path, "time", fullTime - delayTime * animQuantity, "delay", delayTime * i, "easetype", iTween.EaseType.easeInSine, "oncomplete", "ScaleAnimation", "oncompleteparams", onCompleteData, "oncompletetarget", gameObject));
		}
		// By fullTime every clone has landed, since the latest one ends just before it.
		yield return new WaitForSeconds(fullTime);
		for (int i = 0; i < animQuantity; i++) {
			Destroy(instantiatedObjects[i]);
		}
		yield return null;
		EndAnimation(type);
	}
	
	/// <summary>
	/// Called by iTween as each clone lands. It pulses the target and adds the clone's share to the
	/// displayed value.
	/// </summary>
	void ScaleAnimation(Dictionary<string, object> args) {
		var target = (GameObject)args[_KEY_COMPLETEDATA_OBJ];
		int increment = (int)args[_KEY_COMPLETEDATA_INC];
		EPRIZE_TYPE type = (EPRIZE_TYPE)(int)args[_KEY_COMPLETEDATA_TYPE];
		StartCoroutine(ScaleAnimationCoroutine(target));
		switch (type) {
		case EPRIZE_TYPE.COIN:
			// Reads the shown number back by stripping the space separators written by
			// UpdateCoins, so increments build on what is displayed rather than on PlayerData.
			UpdateCoins(int.Parse(coinsCounter.text.Replace(" ", string.Empty)) + increment);
			break;
		case EPRIZE_TYPE.CRYSTAL:
			UpdateCrystals(int.Parse(crystalsCounter.text.Replace(" ", string.Empty)) + increment);
			break;
		case EPRIZE_TYPE.ENERGY:
			// Arguments are evaluated left to right. With _preAnimationEnergy at 3, this calls
			// UpdateEnergy(hero, 3, 4) and leaves the field at 4, so one slot plays its refill.
			UpdateEnergy(PlayerData.CurrentHero, _preAnimationEnergy, ++_preAnimationEnergy);
			break;
		}
	}
	
	/// <summary>
	/// Waits one frame after stopping the target's tweens, then snaps it to 1.7 scale and tweens it
	/// back to 1 over 0.2 seconds.
	/// </summary>
	IEnumerator ScaleAnimationCoroutine(GameObject target) {
		iTween.Stop(target);
		yield return null;
		target.transform.localScale = new Vector3(_SCALE_ANIM_VALUE, _SCALE_ANIM_VALUE, 1f);
		iTween.ScaleTo(target, iTween.Hash("x", 1f, "y", 1f, "time", _SCALE_ANIM_TIME));
	}
	
	void EndAnimation(EPRIZE_TYPE type) {
		// Clamped so the count never goes negative.
		_animationCounts[type] = Mathf.Max(0, _animationCounts[type] - 1);
		switch (type) {
		case EPRIZE_TYPE.COIN:
			if (_animationCounts[type] == 0) {
				UpdateCoins(PlayerData.Coins);
				PlayerData.EventCoinsUpdated += UpdateCoins;
			}
			break;
		case EPRIZE_TYPE.CRYSTAL:
			if (_animationCounts[type] == 0) {
				UpdateCrystals(PlayerData.Crystals);
				PlayerData.EventCrystalsUpdated += UpdateCrystals;
			}
			break;
		case EPRIZE_TYPE.ENERGY:
			if (_animationCounts[type] == 0) {
				// Animates from the energy reached by the clones to the real stored energy, then
				// resumes live updates.
				UpdateEnergy(PlayerData.CurrentHero, _preAnimationEnergy, PlayerData.GetHeroEnergy(PlayerData.CurrentHero));
				PlayerData.EventEnergyUpdated += UpdateEnergy;
			}
			break;
		}
	}

	protected void UpdateCrystals(int newValue) {
		// Groups thousands with spaces regardless of device locale: 12345 becomes "12 345".
		crystalsCounter.text = newValue.ToString("#,0", CultureInfo.InvariantCulture).Replace(',', ' ');
	}

	protected void UpdateCoins (int newValue) {
		coinsCounter.text = newValue.ToString("#,0", CultureInfo.InvariantCulture).Replace(',', ' ');
	}
	
	/// <summary>
	/// Hides slots at or beyond max energy. With a negative oldValue it paints filled slots opaque
	/// and empty ones half transparent; otherwise it staggers refill or waste animations on the
	/// changed slots, then reloads the portrait.
	/// </summary>
	void UpdateEnergy (EHERO_TYPE heroType, int oldValue, int newValue) {
		int maxValue = PlayerData.GetHeroMaxEnergy(heroType);
		for (int i = 0; i < energySlots.Count; i++) {
			energySlots[i].gameObject.SetActive(i < maxValue);
			if (i >= maxValue)
				continue;
			if (oldValue < 0)
				energySlots[i].Sprite.color = i < newValue ? Color.white : new Color(1f, 1f, 1f, 0.5f);
			else {
				// Refill runs upward: from 1 to 3, slot 1 starts at 0 and slot 2 at 0.2 seconds.
				// Waste runs downward: from 4 to 1, slot 3 starts at 0, slot 2 at 0.2 and slot 1
				// at 0.4.
				if (newValue > oldValue && i >= oldValue && i < newValue)
					energySlots[i].PlayAnimation("EnergyRefill", (i - oldValue) * _SCALE_ANIM_TIME);
				else if (newValue < oldValue && i >= newValue && i < oldValue)
					energySlots[i].PlayAnimation("EnergyWaste", (oldValue - newValue -(i - newValue + 1)) * _SCALE_ANIM_TIME);
			}
		}
		// Waits for the changed slots plus two extra steps: a change of 3 fires the event after (3
		// + 2) * 0.2 = 1 second.
		if (oldValue >= 0)
			StartCoroutine(EnergyAnimationCompleted((Mathf.Abs(newValue - oldValue) + 2) * _SCALE_ANIM_TIME));
		// Only the latest portrait load keeps running, so rapid energy or hero changes don't apply
		// out of order.
		if (_loadHeroCoroutine != null)
			StopCoroutine(_loadHeroCoroutine);
		_loadHeroCoroutine = StartCoroutine(LoadHeroSprite (heroType, newValue));
	}
	
	/// <summary>
	/// Switches skin bundles when the hero changes, then picks the sad or happy collection,
	/// position and clip for the energy level, and sets the current skin's sprite.
	/// </summary>
	IEnumerator LoadHeroSprite (EHERO_TYPE heroType, int newValue) {
		if (_currentHero != heroType) {
			EHERO_TYPE previousHero = _currentHero;
			// The new bundle is loaded before the previous hero's is unloaded. On the first load
			// there is nothing to unload.
			yield return StartCoroutine(BundleLoader.Instance.LoadHeroSkins(heroType));
			if (_heroLoaded)
				StartCoroutine(BundleLoader.Instance.UnloadHeroSkins(previousHero, false));
			_currentHero = heroType;
			_heroLoaded = true;
		}
		tk2dSpriteCollectionData collection;
		// Sad below half energy, rounded up: with max 5 the threshold is ceil(2.5) = 3, so energy
		// 0 to 2 shows the sad portrait.
		if (newValue < Mathf.CeilToInt(PlayerData.GetHeroMaxEnergy(PlayerData.CurrentHero) / 2f)) {
			collection = Resources.Load(HeroData.HERO_SKIN_SAD_COLLECTION[PlayerData.CurrentHero], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			heroPortrait.transform.localPosition = new Vector3(_HERO_PORTRAIT_SAD_POS[PlayerData.CurrentHero].x, _HERO_PORTRAIT_SAD_POS[PlayerData.CurrentHero].y, heroPortrait.transform.localPosition.z);
			try{
				heroPortrait.clipBottomLeft = new Vector2(0, _HERO_PORTRAIT_SAD_POS[PlayerData.CurrentHero].z);
				heroPortrait.Build();
			}
			catch(NullReferenceException) {
				SystemManager.Instance.EndFrameExecution(()=>{
					heroPortrait.clipBottomLeft = new Vector2(0, _HERO_PORTRAIT_SAD_POS[PlayerData.CurrentHero].z);
					heroPortrait.Build();
				});
			}
			maskRenderer.enabled = false;
		}
		else {
			collection = Resources.Load(HeroData.HERO_SKIN_COLLECTION[PlayerData.CurrentHero], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
			heroPortrait.transform.localPosition = new Vector3(_HERO_PORTRAIT_HAPPY_POS[PlayerData.CurrentHero].x, _HERO_PORTRAIT_HAPPY_POS[PlayerData.CurrentHero].y, heroPortrait.transform.localPosition.z);
			try{
				heroPortrait.clipBottomLeft = new Vector2(0, _HERO_PORTRAIT_HAPPY_POS[PlayerData.CurrentHero].z);
				heroPortrait.Build();
			}
			catch(NullReferenceException) {
				SystemManager.Instance.EndFrameExecution(()=>{
					heroPortrait.clipBottomLeft = new Vector2(0, _HERO_PORTRAIT_HAPPY_POS[PlayerData.CurrentHero].z);
					heroPortrait.Build();
				});
			}
			// The mask renderer is only enabled for AGNES, and only in the happy state.
			maskRenderer.enabled = PlayerData.CurrentHero == EHERO_TYPE.AGNES;
		}
		try {
			heroPortrait.SetSprite(collection, HeroData.HERO_SKIN_TEXTURE[PlayerData.CurrentHero][PlayerData.GetCurrentSkin(PlayerData.CurrentHero)]);
		}
		catch(NullReferenceException) {
			SystemManager.Instance.EndFrameExecution(()=>{
				heroPortrait.SetSprite(collection, HeroData.HERO_SKIN_TEXTURE[PlayerData.CurrentHero][PlayerData.GetCurrentSkin(PlayerData.CurrentHero)]);
			});
		}
	}

	IEnumerator EnergyAnimationCompleted(float time) {
		yield return new WaitForSeconds(time);
		if (EventEnergyAnimationCompleted != null)
			EventEnergyAnimationCompleted();
	}

	/// <summary>
	/// A hero change repaints the slots without animation, refreshes the timer and hides the
	/// notification icon.
	/// </summary>
	void UpdateHero (EHERO_TYPE hero) {
		UpdateEnergy(hero, -1, PlayerData.GetHeroEnergy(hero));
		UpdateTimeRemaining();
		notificationIcon.gameObject.SetActive(false);
	}

	public void Show() {
		// Assigns the anchor cameras first if either is missing.
		if (_heroCamAnchor.AnchorCamera == null || _storeCamAnchor.AnchorCamera == null)
			LoadingComplete();
		if (Loader.CurrentScene == ESCENE.LEVEL || Loader.CurrentScene == ESCENE.ARENA) {
			heroTab.AnchorOffsetPixels = new Vector3(-_OFFSET_GAME_X, _OFFSET_ALL_Y);
			storeTab.AnchorOffsetPixels = new Vector3(_OFFSET_GAME_X, _OFFSET_ALL_Y);
			heroPortrait.gameObject.SetActive(false);
			// Colliders change one frame later: off in level and arena scenes, on in the menu.
			SystemManager.Instance.NextFramesExecution(1, () => {
				SetColliders(false);
			});
		}
		else {
			heroTab.AnchorOffsetPixels = new Vector3(-_OFFSET_MENU_X, _OFFSET_ALL_Y);
			storeTab.AnchorOffsetPixels = new Vector3(_OFFSET_MENU_X, _OFFSET_ALL_Y);
			heroPortrait.gameObject.SetActive(true);
			SystemManager.Instance.NextFramesExecution(1, () => {
				SetColliders(true);
			});
		}
		// y = 0 is the visible position that Update's y < 10 check relies on.
		Vector3 localPos = transform.localPosition;
		localPos.y = 0;
		transform.localPosition = localPos;
	}
	
	public void HideButtons() {
		heroTab.AnchorOffsetPixels = new Vector3(-_OFFSET_GAME_X, _OFFSET_ALL_Y);
		storeTab.AnchorOffsetPixels = new Vector3(_OFFSET_GAME_X, _OFFSET_ALL_Y);
		heroPortrait.gameObject.SetActive(false);
	}

	public void Hide() {
		Vector3 localPos = transform.localPosition;
		localPos.y = 50;
		transform.localPosition = localPos;
	}
	
	/// <summary>
	/// Does nothing while the HUD is inactive in the hierarchy.
	/// </summary>
	public void SetColliders(bool value) {
		if (!gameObject.activeInHierarchy)
			return;
		heroTab.GetComponentInChildren<BoxCollider2D>().enabled = value;
		storeTab.GetComponentInChildren<BoxCollider2D>().enabled = value;
	}
	
	/// <summary>
	/// Shows the time to the next energy point as minutes:seconds, with minutes not capped at 59.
	/// For example, 754 seconds gives "12:34" and 65 seconds gives "01:05". Full energy shows the
	/// localized text, and zero ticks below max leaves the text unchanged.
	/// </summary>
	void UpdateTimeRemaining() {
		long energyRemaining = PlayerData.GetEnergyTicks(PlayerData.CurrentHero);
		string timeText = string.Empty;
		int heroEnergy = PlayerData.GetHeroEnergy(PlayerData.CurrentHero);
		int heroMaxEnergy = PlayerData.GetHeroMaxEnergy(PlayerData.CurrentHero);
		if (heroEnergy != heroMaxEnergy && energyRemaining > 0) {
			var timeSpan = new TimeSpan(energyRemaining);
			timeText = (timeSpan.TotalMinutes < 10 ? "0" : string.Empty) + Mathf.FloorToInt((float)timeSpan.TotalMinutes) + ":"
				+ (timeSpan.Seconds < _MAX_ANIMATION_ELEMENTS ? "0" : string.Empty) + timeSpan.Seconds;
			timer.text = timeText;
		}
		else if (heroEnergy == heroMaxEnergy) {
			timeText = LanguageManager.Instance.GetText(_FULL_TEXT_ID).Text;
			timer.text = timeText;
		}
		_currentTime = Time.time;
	}
	
	/// <summary>
	/// On a language change, re-localizes only the full-energy text, and commits the mesh so it
	/// redraws at once.
	/// </summary>
	void SetFullText() {
		if (PlayerData.GetHeroEnergy(PlayerData.CurrentHero) == PlayerData.GetHeroMaxEnergy(PlayerData.CurrentHero)) {
			timer.text = LanguageManager.Instance.GetText(_FULL_TEXT_ID).Text;
			timer.Commit();
		}
	}

	void LoadingComplete() {
		// Level and arena tabs anchor to the game UI camera; other scenes use the main camera.
		if (Loader.CurrentScene == ESCENE.LEVEL || Loader.CurrentScene == ESCENE.ARENA) {
			_heroCamAnchor.AnchorCamera = GameUIManager.Instance.gameCamera.ScreenCamera;
			_storeCamAnchor.AnchorCamera = GameUIManager.Instance.gameCamera.ScreenCamera;
		}
		else {
			_heroCamAnchor.AnchorCamera = SystemManager.Instance.mainCamera.ScreenCamera;
			_storeCamAnchor.AnchorCamera = SystemManager.Instance.mainCamera.ScreenCamera;
		}
	}
	
	void LoadingStart() {
		// When a new load starts, all BundleLoader coroutines are stopped, but only if the
		// portrait already has a collection.
		if (heroPortrait.Collection != null)
			BundleLoader.Instance.StopAllCoroutines();
	}
}

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Hero Menu controller.
/// </summary>
public class HeroesMenu : KineticSlider
{
	/// <summary>
	/// The portrait.
	/// </summary>
	public tk2dSprite portrait;
	/// <summary>
	/// The unlock effect.
	/// </summary>
	public GameObject unlockEffect;
	/// <summary>
	/// The hero button.
	/// </summary>
	public HeroButton heroButton;
	/// <summary>
	/// The buy menu.
	/// </summary>
	public GameObject buyMenu;
	/// <summary>
	/// The hero name.
	/// </summary>
	public tk2dTextMesh heroName;
	/// <summary>
	/// The hero description.
	/// </summary>
	public tk2dTextMesh heroDescription;
	/// <summary>
	/// The hero price.
	/// </summary>
	public tk2dTextMesh heroPrice;
	/// <summary>
	/// The name of the unlock hero.
	/// </summary>
	public tk2dTextMesh unlockHeroName;
	/// <summary>
	/// The energies.
	/// </summary>
	public Renderer[] energies;
	/// <summary>
	/// The banner.
	/// </summary>
	public tk2dSprite banner;
	/// <summary>
	/// The close collider.
	/// </summary>
	public BoxCollider2D closeCollider;
	/// <summary>
	/// The buttons.
	/// </summary>
	private List<HeroButton> _buttons;
	/// <summary>
	/// The current hero.
	/// </summary>
	private EHERO_TYPE _currentHero;
	
	#region Helpers

	/// <summary>
	/// The heroes visible in the menu.
	/// </summary>
	private readonly EHERO_TYPE[] _HERO_LIST = new EHERO_TYPE[]
	{
		EHERO_TYPE.AGNES, 
		EHERO_TYPE.HAKA, 
		EHERO_TYPE.ANIKI_BOBO, 
		EHERO_TYPE.TUCCA, 
		EHERO_TYPE.SEBASTIAN, 
		EHERO_TYPE.ZOE, 
		EHERO_TYPE.HOGAR,
		EHERO_TYPE.CATRINA
	};

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Called when the script instance is being loaded.
	/// </summary>
	protected void Awake()
	{
		base.Awake();

		_buttons = new List<HeroButton>();
		for (var i = 0; i < _HERO_LIST.Length; i++)
		{
			var button = (HeroButton) Instantiate(heroButton);
			button.transform.parent = kineticObject;
			button.transform.localPosition = new Vector3(2.5f * i, 0, 0);
			button.gameObject.SetActive(true);
			_buttons.Add(button);
		}
	}

	/// <summary>
	/// Use this for initialization.
	/// </summary>
	protected void Start()
	{
		base.Start();

		var pos = kineticObject.localPosition;
		pos.x = maxLimit.x;
		kineticObject.localPosition = pos;
	}

	/// <summary>
	/// This function is called when the object becomes enabled and active.
	/// </summary>
	protected void OnEnable()
	{
		base.OnEnable();

		PlayerData.EventHeroChanged += HeroChanged;
		SocialPopup.EventClosed += EventClosed;
		closeCollider.enabled = false;

		var currentHero = PlayerData.CurrentHero;
		for (var i = 0; i < _HERO_LIST.Length; i++)
		{
			_buttons[i].SetHero(_HERO_LIST[i]);
			_buttons[i].SetScale(_HERO_LIST[i] == currentHero);
		}
	}

	/// <summary>
	/// This function is called when the behaviour becomes disabled or inactive.
	/// </summary>
	protected void OnDisable()
	{
		base.OnDisable();

		PlayerData.EventHeroChanged -= HeroChanged;
		SocialPopup.EventClosed -= EventClosed;
	}

	#endregion

	#region Public

	/// <summary>
	/// Buys the hero.
	/// </summary>
	public void BuyHero()
	{
		MainNotification.Instance.ActivateBuyNotification(_currentHero);
	}

	/// <summary>
	/// Buy Selected Hero
	/// </summary>
	public void BuyMenu(EHERO_TYPE buyHero)
	{
		_currentHero = buyHero;
		buyMenu.SetActive(true);
		for (var i = 0; i < energies.Length; i++)
		{
			energies[i].enabled = i < HeroData.HERO_BASE_ENERGY[_currentHero];
		}

		var energiesTransformPos = energies[0].transform.parent.localPosition;
		energiesTransformPos.x = .4f*(energies.Length - HeroData.HERO_BASE_ENERGY[_currentHero] - 1);
		energies[0].transform.parent.localPosition = energiesTransformPos;

		LanguageManager.Instance.SetText(HeroData.HERO_NAMES[_currentHero][0], heroName);
		LanguageManager.Instance.SetText(HeroData.HERO_DESCRIPTIONS[_currentHero], heroDescription);
		
		SmashTime_SoundManager.GetInstance().Play(ResourceData.SOUND_PATH[HeroData.HERO_SELECTED_SOUNDS[buyHero]], ESOUND_TYPE.FX);

		unlockHeroName.text = heroName.text;

		heroPrice.text = HeroData.HERO_COSTS[_currentHero].ToString("#,0").Replace(',', ' ');

		banner.SetSprite(Resources.Load<tk2dSpriteCollectionData>(HeroData.HERO_BANNERS[buyHero]), 0);

		var currentEnergy = 0;
		foreach (EHERO_TYPE enumHero in Enum.GetValues(typeof (EHERO_TYPE)))
		{
			if(PlayerData.HeroUnlocked(enumHero))
				currentEnergy += PlayerData.GetHeroEnergy(enumHero);
		}

		//log the player's stock status
		var dicString = new Dictionary<string, string>();
		var dicDouble = new Dictionary<string, double>();
		dicString.Add("a_site", "hero menu");
		dicDouble.Add("m_energy_stock", currentEnergy);
		dicDouble.Add("m_gems_stock", PlayerData.Crystals);
		dicDouble.Add("m_coins_stock", PlayerData.Coins);
		if(AnalyticsPlugin.Instance != null)
			AnalyticsPlugin.Instance.RegisterEvent("stock_status", dicString, dicDouble);
	}

	/// <summary>
	/// Closes the buy menu with an animation.
	/// </summary>
	public void CloseClicked()
	{
		var anim = buyMenu.GetComponent<Animation>();
		anim.Play("Buy Menu Exit");
		closeCollider.enabled = true;
		SystemManager.Instance.TimeExecution(anim["Buy Menu Exit"].length, () =>
		{
			closeCollider.enabled = false;
			buyMenu.SetActive(false);
		});
	}

	/// <summary>
	/// Close menu instantly.
	/// </summary>
	public void Close()
	{
		buyMenu.SetActive(false);
	}

	/// <summary>
	/// Shows next hero
	/// </summary>
	public void RightClicked()
	{
		var parameters = iTween.Hash("x", 20, "islocal", true, "time", .4f, "oncomplete", "MoveBack", "oncompletetarget", gameObject);
		iTween.MoveTo(buyMenu, parameters);
	}

	/// <summary>
	/// Shows previous hero
	/// </summary>
	public void LeftClicked()
	{
		var parameters = iTween.Hash("x", -20, "islocal", true, "time", .4f, "oncomplete", "MoveBack", "oncompletetarget", gameObject);
		iTween.MoveTo(buyMenu, parameters);
	}

	/// <summary>
	/// Moves the back.
	/// </summary>
	private void MoveBack()
	{
		var index = 0;
		for (; index < _HERO_LIST.Length; index++)
		{
			if (_HERO_LIST[index] == _currentHero)
				break;
		}

		var pos = buyMenu.transform.localPosition;
		var tries = 0;
		do
		{
			index = pos.x < 0 ? index + 1 : index - 1;
			index = index < 1 ? _HERO_LIST.Length-1 : index;
			index = index == _HERO_LIST.Length ? 1 : index;
			tries++;

		} while (PlayerData.HeroUnlocked(_HERO_LIST[index]) && tries < _HERO_LIST.Length);
		var nextHero = PlayerData.HeroUnlocked(_HERO_LIST[index]) ? _currentHero : _HERO_LIST[index];

		pos.x = pos.x < 0 ? 20 : -20;
		buyMenu.transform.localPosition = pos;

		var parameters = iTween.Hash("x", 0, "islocal", true, "time", .4f);
		iTween.MoveTo(buyMenu, parameters);
		BuyMenu(nextHero);
	}
	
	/// <summary>
	/// Callback to be called when current hero changes. It plays the
	/// hero unlocking sequence if the buy menu is active.
	/// </summary>
	/// <param name="hero">Hero.</param>
	private void HeroChanged(EHERO_TYPE hero)
	{
		if (buyMenu.activeInHierarchy)
			UnlockEffect();

		for (var i = 0; i < _buttons.Count; i++ )
		{
			_buttons[i].SetScale(_buttons[i].CurrentHero == hero);
		}
	}

	/// <summary>
	/// Plays the unlocking sequence.
	/// </summary>
	public void UnlockEffect()
	{
		unlockEffect.SetActive(true);
		var spriteCollection = Resources.Load<tk2dSpriteCollectionData>
			(HeroData.HERO_SKIN_COLLECTION[_currentHero]);
		portrait.SetSprite(spriteCollection, HeroData.HERO_SKIN_TEXTURE[_currentHero][0]);
		BundleLoader.Instance.StartCoroutine(BundleLoader.Instance.LoadHeroSkins(_currentHero));
		var currentHero = PlayerData.CurrentHero;
		LanguageManager.Instance.SetText(HeroData.HERO_NAMES[currentHero][PlayerData.GetCurrentSkin(currentHero)], unlockHeroName);
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_HIGHSCORE, ESOUND_TYPE.FX);
	}
	
	/// <summary>
	/// Closes the unlock effect.
	/// </summary>
	public void CloseUnlockEffect()
	{
		unlockEffect.SetActive(false);
		Close();
	}

	#endregion

	#region Private

	/// <summary>
	/// This function updates the buttons when the social event change state.
	/// It helps the Aniki Bobo button to change its sprite.
	/// </summary>
	private void EventClosed()
	{
		for (var i = 0; i < _buttons.Count; i++)
		{
			if (_buttons[i].CurrentHero == EHERO_TYPE.ANIKI_BOBO)
			{
				_buttons[i].SetHero(EHERO_TYPE.ANIKI_BOBO);
				_buttons[i].SetScale(PlayerData.CurrentHero == EHERO_TYPE.ANIKI_BOBO);
				break;
			}
		}
	}

	#endregion
}

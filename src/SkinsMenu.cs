using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

/// <summary>
/// Shows the collectible skins of each hero in the game.
/// </summary>
public class SkinsMenu : KineticSlider {

	#region Public Fields

	/// <summary>
	/// The slot reference.
	/// </summary>
	public HeroSlot slotRef;

	/// <summary>
	/// The skin slot reference.
	/// </summary>
	public HeroSlot skinSlotRef;

	/// <summary>
	/// The unlock effect.
	/// </summary>
	public GameObject unlockEffect;

	/// <summary>
	/// The unlock hero's name.
	/// </summary>
	public tk2dTextMesh unlockHeroName;

	#endregion

	#region Private Fields

	/// <summary>
	/// The current slots.
	/// </summary>
	private List<HeroSlot> _slots;

	/// <summary>
	/// List of hero skins that need to be hidden
	/// </summary>
	private readonly Dictionary<EHERO_TYPE, List<int>> _HIDE_SKINS = new Dictionary<EHERO_TYPE, List<int>>{
		{EHERO_TYPE.AGNES, new List<int>{6}},
		{EHERO_TYPE.ANIKI_BOBO, new List<int>{4}},
		{EHERO_TYPE.HOGAR, new List<int>{4}}
	};

	#endregion

	#region Setup and Destroy

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake() {
		base.Awake();
		_slots = new List<HeroSlot>();
	}

	/// <summary>
	/// Raises the enable event.
	/// Registers to handle the Android back button and to listen to the hero change event.
	/// Redraws the skins menu to reflect the hero that has been selected.
	/// </summary>
	private void OnEnable() {
		base.OnEnable();
		InputManager.EventAndroidBack += GoBack;
		PlayerData.EventHeroChanged += HeroChanged;
		
		EHERO_TYPE hero = PlayerData.CurrentHero;
		int validSkins = 0;
		for (int i = 0; i < HeroData.HERO_NAMES[hero].Count; i++) {
			if (!PlayerData.GetUnlockedSkin(hero, i) && _HIDE_SKINS.ContainsKey(hero) && _HIDE_SKINS[hero].Contains(i)) {
				continue;
			}

			if (validSkins >= _slots.Count) {
				HeroSlot obj = (HeroSlot)Instantiate(skinSlotRef);
				obj.transform.parent = kineticObject;
				obj.transform.localPosition = new Vector3(4*validSkins, 0.3f, -0.01f);
				_slots.Add(obj);
			}

			_slots[validSkins].gameObject.SetActive(true);
			_slots[validSkins].SetSkin(hero, validSkins);
			validSkins ++;
		}

		for (int i = validSkins; i < _slots.Count; i++) {
			_slots[i].gameObject.SetActive(false);
		}

		slotRef.SetSkin(hero, PlayerData.GetCurrentSkin(hero));

		// Sets the kineting slide limits
		float limit = -validSkins*4+4f;
		limit = limit > 0f ? 0f : limit;
		minLimit.x = limit;

		iTween.Stop(kineticObject.gameObject);
		SystemManager.Instance.EndFrameExecution(delegate() {
			iTween.MoveTo(kineticObject.gameObject, iTween.Hash("x", -4*PlayerData.GetCurrentSkin(hero), "islocal", true, "time", 0.8f));
		});
	}
	
	/// <summary>
	/// Raises the disable event.
	/// Unregisters to events.
	/// </summary>
	private void OnDisable() {
		base.OnDisable();
		InputManager.EventAndroidBack -= GoBack;
		PlayerData.EventHeroChanged -= HeroChanged;
	}

	#endregion

	#region Handlers

	/// <summary>
	/// Updates the portrait when the hero is changed.
	/// </summary>
	/// <param name="hero">Hero.</param>
	public void HeroChanged(EHERO_TYPE hero) {
		slotRef.SetSkin(hero, PlayerData.GetCurrentSkin(hero));
	}
	/// <summary>
	/// Hides the skin menu and shows the main menu if hasn't been opened from the missions menu.
	/// </summary>
	public void GoBack() {
		gameObject.SetActive(false);

		if (Loader.CurrentScene == ESCENE.MENU) {
			MenuManager.Instance.ActivateMapMenu();
		}
	}

	/// <summary>
	/// Unclocks a skin's visual effects.
	/// </summary>
	public void UnlockEffect() {
		unlockEffect.SetActive(true);
		slotRef.portrait.transform.Translate(0f, 0f, -1f);
		EHERO_TYPE curHero = PlayerData.CurrentHero;
		LanguageManager.Instance.SetText(HeroData.HERO_NAMES[curHero][PlayerData.GetCurrentSkin(curHero)], unlockHeroName);
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_HIGHSCORE, ESOUND_TYPE.FX);
	}

	/// <summary>
	/// Stops a skin's visual effects.
	/// </summary>
	public void CloseUnlockEffect() {
		slotRef.portrait.transform.Translate(0f, 0f, 1f);
		unlockEffect.SetActive(false);
	}

	#endregion
}

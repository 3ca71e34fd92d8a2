/*
 * Drives one of three mystic purchase slots. It reads the mystic stored in PlayerData for its
 * slot, shows the slot as bought or for sale, and on purchase creates, evolves, stores and saves a
 * new mystic. OnEnable corrects the inspector fields and loads the slot's mystic. SetSelected then
 * restyles the text, sprite clipping and colours from the per-type tables. Buy spends one crystal
 * and calls SetSelected(true), which builds a mystic only when the slot had none. Unity calls
 * Awake before OnEnable, which caches the collider that SetSelected toggles.
 */
using System.Collections.Generic;
using UnityEngine;

public class MysticSlot : MonoBehaviour {
	// Constants
	private const int _COST = 1;
	private const float _TYPE_SELECTED_X = 1.55f;
	private const float _MYSTIC_TRANSPARENCY = 0.5f;

	// Properties
	public uint slotIndex;
	public EMYSTIC_TYPE type;
	public tk2dClippedSprite mysticSprite;
	public tk2dTextMesh typeText;
	public tk2dTextMesh costText;
	public GameObject crystalAnimation;
	public tk2dSprite[] backgrounds;
	public Transform timer;
	public GameObject timerText;
	public bool onArena;

	// Privates
	private readonly Dictionary<EMYSTIC_TYPE, Vector3> _MYSTIC_POSITIONS = new Dictionary<EMYSTIC_TYPE, Vector3> {
		{ EMYSTIC_TYPE.STRENGTH, new Vector3(-0.4f, -0.85f, -0.003f) },
		{ EMYSTIC_TYPE.PROTECTION, new Vector3(-0.6f, -1.50f, -0.003f) },
		{ EMYSTIC_TYPE.DEFENSE, new Vector3(-0.5f, -1.05f, -0.003f) },
	};

	/// <summary>
	/// Selected clips show the full card height from the y offset; the unselected ones, about 0.2
	/// high, show only a strip.
	/// </summary>
	private readonly Dictionary<EMYSTIC_TYPE, Rect> _MYSTIC_SELECTED_CLIPPINGS = new Dictionary<EMYSTIC_TYPE, Rect> {
		{ EMYSTIC_TYPE.STRENGTH, new Rect(0.0f, 0.529f, 1.0f, 1.0f) },
		{ EMYSTIC_TYPE.PROTECTION, new Rect(0.0f, 0.628f, 1.0f, 1.0f) },
		{ EMYSTIC_TYPE.DEFENSE, new Rect(0.0f, 0.560f, 1.0f, 1.0f) },
	};

	private readonly Dictionary<EMYSTIC_TYPE, Rect> _MYSTIC_UNSELECTED_CLIPPINGS = new Dictionary<EMYSTIC_TYPE, Rect> {
		{ EMYSTIC_TYPE.STRENGTH, new Rect(0.0f, 0.529f, 1.0f, 0.205f) },
		{ EMYSTIC_TYPE.PROTECTION, new Rect(0.0f, 0.628f, 1.0f, 0.207f) },
		{ EMYSTIC_TYPE.DEFENSE, new Rect(0.0f, 0.560f, 1.0f, 0.206f) },
	};

	private readonly Dictionary<EMYSTIC_TYPE, string> _MYSTIC_SPRITE_NAMES = new Dictionary<EMYSTIC_TYPE, string> {
		{ EMYSTIC_TYPE.STRENGTH, "Wolf3_Card" },
		{ EMYSTIC_TYPE.PROTECTION, "Unicorn3_Card" },
		{ EMYSTIC_TYPE.DEFENSE, "Shishi3_Card" },
	};

	/// <summary>
	/// Text IDs passed to LanguageManager.SetText for the type label.
	/// </summary>
	private readonly Dictionary<EMYSTIC_TYPE, int> _MYSTIC_LANGUAGE_IDS = new Dictionary<EMYSTIC_TYPE, int> {
		{ EMYSTIC_TYPE.STRENGTH, 40012 },
		{ EMYSTIC_TYPE.PROTECTION, 40013 },
		{ EMYSTIC_TYPE.DEFENSE, 40014 },
	};

	private readonly Dictionary<EMYSTIC_TYPE, Color> _MYSTIC_ACTIVE_BGCOLOR = new Dictionary<EMYSTIC_TYPE, Color> {
		{ EMYSTIC_TYPE.STRENGTH, new Color(0.98f, 0.61f, 1.0f) },
		{ EMYSTIC_TYPE.PROTECTION, new Color(1.0f, 0.88f, 0.2f) },
		{ EMYSTIC_TYPE.DEFENSE, new Color(0.39f, 0.9f, 0.84f) },
	};
	
	private readonly Dictionary<EMYSTIC_TYPE, Color> _MYSTIC_INACTIVE_BGCOLOR = new Dictionary<EMYSTIC_TYPE, Color> {
		{ EMYSTIC_TYPE.STRENGTH, new Color(0.49f, 0.29f, 0.51f) },
		{ EMYSTIC_TYPE.PROTECTION, new Color(0.43f, 0.45f, 0.2f) },
		{ EMYSTIC_TYPE.DEFENSE, new Color(0.25f, 0.43f, 0.37f) },
	};

	private readonly Dictionary<EMYSTIC_TYPE, ESOUND> _MYSTIC_BUY_SOUND = new Dictionary<EMYSTIC_TYPE, ESOUND> {
		{ EMYSTIC_TYPE.STRENGTH,	ESOUND.MYSTICS_WOLFIE3},
		{ EMYSTIC_TYPE.PROTECTION,	ESOUND.MYSTICS_UNICORN3},
		{ EMYSTIC_TYPE.DEFENSE,		ESOUND.MYSTICS_LION3}
	};


	private BoxCollider2D _collider;
	/// <summary>
	/// Inspector x position of typeText, restored whenever the slot is shown unselected.
	/// </summary>
	private float _initTypeX;

	/// <summary>
	/// Mystic held by this slot; null means the slot is still for sale.
	/// </summary>
	private Mystic _currentMystic;

	// METHODS -----------------------------------------
	#region Actions
	private void Awake() {
		_collider = GetComponent<BoxCollider2D>();
		_initTypeX = typeText.transform.localPosition.x;
		costText.text = _COST.ToString();
	}

	private void OnEnable() {
		// Check wrong data
		if (!_MYSTIC_POSITIONS.ContainsKey(type)) {
			type = EMYSTIC_TYPE.STRENGTH;
		}
		// Clamps the index to 1–3, e.g. 0 becomes 1 and 7 becomes 3, so one case of each slot
		// switch always matches.
		slotIndex = (uint)Mathf.Max(1, Mathf.Min(slotIndex, 3));
		
		switch (slotIndex) {
		case 1:
			_currentMystic = PlayerData.CurrentMystic1;
			break;
			
		case 2:
			_currentMystic = PlayerData.CurrentMystic2;
			break;
			
		case 3:
			_currentMystic = PlayerData.CurrentMystic3;
			break;
		}

		SetSelected(_currentMystic != null);
	}

	private void Buy() {
		// Requires at least one crystal; the slot is selected before the crystal is deducted.
		if (PlayerData.Crystals - 1 >= 0) {
			SetSelected(true);
			PlayerData.Crystals -= 1;
		}

	}
	#endregion

	private void SetSelected(bool selected) {
		// Only an unsold slot takes clicks and shows its price and crystal animation; a sold slot
		// shows its timer instead.
		_collider.enabled = !selected;
		costText.gameObject.SetActive(!selected);
		crystalAnimation.SetActive(!selected);
		timer.gameObject.SetActive(selected);
		typeText.transform.localPosition = new Vector3(selected ? _TYPE_SELECTED_X : _initTypeX, typeText.transform.localPosition.y, typeText.transform.localPosition.z);

		LanguageManager.Instance.SetText(_MYSTIC_LANGUAGE_IDS[type], typeText);
		mysticSprite.SetSprite(_MYSTIC_SPRITE_NAMES[type]);
		mysticSprite.transform.localPosition = _MYSTIC_POSITIONS[type];
		mysticSprite.ClipRect = selected ? _MYSTIC_SELECTED_CLIPPINGS[type] : _MYSTIC_UNSELECTED_CLIPPINGS[type];
		for (int i = 0; i < backgrounds.Length; ++i) {
			backgrounds[i].color = selected ? _MYSTIC_ACTIVE_BGCOLOR[type] : _MYSTIC_INACTIVE_BGCOLOR[type];
		}
		// Unsold cards are tinted with the inactive colour at 0.5 alpha; sold cards are drawn
		// untinted.
		mysticSprite.color = selected ? Color.white : new Color(_MYSTIC_INACTIVE_BGCOLOR[type].r, _MYSTIC_INACTIVE_BGCOLOR[type].g, _MYSTIC_INACTIVE_BGCOLOR[type].b, _MYSTIC_TRANSPARENCY);

		// New mystic slot
		if (selected && _currentMystic == null) {
			switch (type) {
			case EMYSTIC_TYPE.DEFENSE:
				_currentMystic = new Defense();
				break;
				
			case EMYSTIC_TYPE.PROTECTION:
				_currentMystic = new Protection();
				break;
				
			case EMYSTIC_TYPE.SLOWNESS:
				_currentMystic = new Slowness();
				break;
				
			case EMYSTIC_TYPE.SMASH:
				_currentMystic = new Smash();
				break;
				
			case EMYSTIC_TYPE.STRENGTH:
				_currentMystic = new Strength();
				break;
			}

			// The new mystic is evolved twice before it is stored, and the same object placed in
			// PlayerData's slot is the one saved.
			_currentMystic.Evolve();
			_currentMystic.Evolve();

			switch (slotIndex) {
			case 1:
				PlayerData.CurrentMystic1 = _currentMystic;
				break;
				
			case 2:
				PlayerData.CurrentMystic2 = _currentMystic;
				break;
				
			case 3:
				PlayerData.CurrentMystic3 = _currentMystic;
				break;
			}

			PlayerData.SaveMystic(_currentMystic);
			SmashTime_SoundManager.GetInstance().Play(_MYSTIC_BUY_SOUND[type],ESOUND_TYPE.FX);
		}
	}
}

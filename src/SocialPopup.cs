/*
 * Runs the social sign-up reward popup: it listens for a social network connection, shows friends'
 * pictures, grants a reward once and closes itself. Awake picks the A or B layout from
 * PlayerData.ABValue. CollectCoroutine uses the same test (values 1, 2, 5 or 6) to grant crystals
 * and coins, and otherwise unlocks a hero. Both Exit and the end of collection play the
 * "SocialPopUp Exit" clip, then after its length raise EventClosed and destroy the object.
 */
using System;
using System.Collections;
using UnityEngine;

public class SocialPopup : AnimatedMenu {
	// Constants
	private const int _COINS = 2000;
	private const int _CRYSTALS = 5;
	private const float _PRIZE_COPY_DELAY = 0.2f;
	private const float _COIN_ANIMATION_TIME = 1.0f;
	private const float _CRYSTAL_ANIMATION_TIME = 1.2f;
	private const float _TOTAL_ANIMATION_TIME = 1.5f;
	
	// Events
	public static event Action EventClosed;

	// Properties
	public tk2dTextMesh title;
	public Transform crystal;
	public Transform coin;
	public GameObject friendsContainer;
	public AnimatedUI initContent;
	public AnimatedUI extraContent;
	public AnimatedUI facebookButton;
	public AnimatedUI collectButton;
	public AnimatedUI closeButton;
    public GameObject aTest;
    public GameObject bTest;

	// Privates
	private tk2dSprite[] _friendSprites;
	private static SocialPopup _instance;
	private Animation[] _prizeExplosions;
	private AnimatedUI _titleUI;
	private bool _collected;

	// INTERFACE ---------------------------------------
	public static SocialPopup Instance {
		get {
			// Searches the scene only when nothing is cached yet.
			_instance = _instance ?? FindObjectOfType(typeof(SocialPopup)) as SocialPopup;
			return _instance;
		}
	}

	// METHODS -----------------------------------------
	#region Actions
	private void Awake() {
		base.Awake();

        int ab = PlayerData.ABValue;
        aTest.SetActive(ab == 1 || ab == 2 || ab == 5 || ab == 6);
        bTest.SetActive(!aTest.activeInHierarchy);

		// Crystal first, coin second; CollectCoroutine plays both.
		_prizeExplosions = new Animation[] {
			crystal.GetComponentInChildren<Animation>(),
			coin.GetComponentInChildren<Animation>()
		};

		_titleUI = title.GetComponent<AnimatedUI>();
	}
	
	protected override void OnEnable() {
        // The handler is attached only while the popup is enabled, and OnDisable removes it, so a
        // disabled or destroyed popup is not called on connect.
        SocialNetworkPlugin.EventConnected += Connected;
		LanguageManager.Instance.SetText(30018, title);
    }
	
	private void OnDisable() {
        SocialNetworkPlugin.EventConnected -= Connected;
    }

    private void Connected() {
        facebookButton.AnimatedUIExit(true);
        initContent.AnimatedUIExit(true);
        closeButton.AnimatedUIExit(true);
    }

    public void ConnectFacebook() {
		SmashTime_SocialNetworkPlugin.GetInstance().SocialPopUpForceConnect();
	}

	public void Exit() {
		var animation = GetComponent<Animation>();
		animation.Play("SocialPopUp Exit");
		SystemManager.Instance.TimeExecution(animation["SocialPopUp Exit"].length, () => {
            // Destroy
            Destroy(gameObject);

            // Event
            if (EventClosed != null) {
				EventClosed();
			}
		});
    }

	private void EnableExtraContent() {
		StartCoroutine(EnableExtraContentCoroutine());
	}

	private IEnumerator EnableExtraContentCoroutine() {
		collectButton.gameObject.SetActive(true);
		extraContent.gameObject.SetActive(true);
		// Waits one frame after activation before gathering sprites. GetComponentsInChildren
		// without true skips inactive children, so extraContent must already be active.
		yield return null;
		_friendSprites = friendsContainer.GetComponentsInChildren<tk2dSprite>();
		
		_titleUI.SetColors(Color.white, true);
		_titleUI.AnimatedUIStart(true);
		LanguageManager.Instance.SetText(30063, title);

		if (PlayerData.UserProfile != null && PlayerData.UserProfile.Friends != null) {
			// Fills at most as many slots as there are sprites, e.g. 5 sprites and 2 friends fill
			// slots 0–1 and hide the parents of slots 2–4. With no profile or friend list, every
			// slot stays visible unchanged.
			int friendLimit = Mathf.Min(_friendSprites.Length, PlayerData.UserProfile.Friends.Count);
			int index = 0;
			// Friend finded
			for (; index < friendLimit; ++index) {
				Profile friendProfile = ServerManager.Instance.GetProfile(PlayerData.UserProfile.Friends[index]);
				friendProfile.PictureIntoTexture(_friendSprites[index]);
			}

			// Not friends
			for (; index < _friendSprites.Length; ++index) {
				_friendSprites[index].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	private void Collect() {
		// Repeated calls grant the reward only once.
		if (!_collected) {
			StartCoroutine(CollectCoroutine());
			_collected = true;
		}
	}

	private IEnumerator CollectCoroutine() {
		// Prize explosions
		for (int i = 0; i < _prizeExplosions.Length; ++i) {
			_prizeExplosions[i].Play();
		}
		yield return new WaitForSeconds(_PRIZE_COPY_DELAY);

		int ab = PlayerData.ABValue;
		if (ab == 1 || ab == 2 || ab == 5 || ab == 6) {
			// Prizes
			MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.CRYSTAL, crystal.position - Vector3.forward * 0.1f, _CRYSTALS, _TOTAL_ANIMATION_TIME, _CRYSTAL_ANIMATION_TIME, false);
			MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, coin.position - Vector3.forward * 0.1f, _COINS, _TOTAL_ANIMATION_TIME, _COIN_ANIMATION_TIME, false);

			// Save data
			PlayerData.Crystals += _CRYSTALS;
			PlayerData.Coins += _COINS;
		}
		else {
			// Unlock hero
			PlayerData.UnlockHero(EHERO_TYPE.ANIKI_BOBO);
		}

		// Set register
		PlayerData.IsSocialRegistered = true;
		
		yield return new WaitForSeconds(_TOTAL_ANIMATION_TIME);
		var animation = GetComponent<Animation>();
		animation.Play("SocialPopUp Exit");
		// Here EventClosed is raised before Destroy, the reverse of Exit's order; Unity's Destroy
		// takes effect only after the current frame's update.
		SystemManager.Instance.TimeExecution(animation["SocialPopUp Exit"].length, () => {
			if (EventClosed != null) {
				EventClosed();
			}

            // Destroy
            Destroy(gameObject);
        });
	}
	#endregion
}

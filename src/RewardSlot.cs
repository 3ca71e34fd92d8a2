#region Using Directives

using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

/// <summary>
/// Slot for a reward in the rewards menu.
/// </summary>
public class RewardSlot : MonoBehaviour {

	#region Constants

	/// <summary>
	/// The alpha when redeemed.
	/// </summary>
	private const float _REDEEMED_ALPHA = 0.5f;

	/// <summary>
	/// The coins animation time.
	/// </summary>
	private const float _COIN_ANIMATION_TIME = 1f;

	/// <summary>
	/// The crystals animation time.
	/// </summary>
	private const float _CRYSTAL_ANIMATION_TIME = 1.2f;

	/// <summary>
	/// The total animation time.
	/// </summary>
	private const float _TOTAL_ANIMATION_TIME = 1.5f;

	/// <summary>
	/// The scale time.
	/// </summary>
	private const float _PRIZE_SCALE_TIME = 1f;
	
	/// <summary>
	/// The scale value.
	/// </summary>
	private const float _PRIZE_SCALE_VALUE = 1.2f;
	
	/// <summary>
	/// The scale init value.
	/// </summary>
	private const float _PRIZE_SCALE_INIT = 1f;
	
	/// <summary>
	/// The number of bounces.
	/// </summary>
	private const float _NUM_BOUNCES = 3f;

	/// <summary>
	/// The prize copy delay.
	/// </summary>
	private const float _PRIZE_COPY_DELAY = 0.2f;
	
	/// <summary>
	/// The check max scale.
	/// </summary>
	private const float _CHECK_MAX_SCALE = 2f;
	
	/// <summary>
	/// The check min scale.
	/// </summary>
	private const float _CHECK_MIN_SCALE = 0.7f;
	
	/// <summary>
	/// The check animation time.
	/// </summary>
	private const float _CHECK_ANIMATION_TIME = 0.25f;

	#endregion

	#region Public Fields

	/// <summary>
	/// The day text.
	/// </summary>
	public tk2dTextMesh dayText;

	/// <summary>
	/// The quantity text.
	/// </summary>
	public tk2dTextMesh quantityText;

	/// <summary>
	/// The check.
	/// </summary>
	public tk2dSprite check;

	/// <summary>
	/// The prizes.
	/// </summary>
	public MeshRenderer[] prizes;

	/// <summary>
	/// The reward info.
	/// </summary>
	public int[] reward;

	/// <summary>
	/// The prize animation.
	/// </summary>
	public GameObject prizeAnimation;

	#endregion
	
	#region Private Fields

	/// <summary>
	/// The type of the prize.
	/// </summary>
	EREWARD_TYPE _type;

	/// <summary>
	/// Index of current prize.
	/// </summary>
	private int _currentPrize;

	/// <summary>
	/// The quantity.
	/// </summary>
	int _quantity;

	/// <summary>
	/// Index of the skin.
	/// </summary>
	private int _skinIndex;

	/// <summary>
	/// Flags if the prize was set by code.
	/// </summary>
	private bool _infoSet;

	// Animation
	private bool _isAnimating;
	private float _initAnimValue;
	private float _finalAnimValue;
	private float _currentAnimTime;
	private float _targetAnimTime;
	private iTween.EaseType _easeType;
	private Action<float> _animMethod;

	#endregion

	#region Setup and Destroy

	/// <summary>
	/// Raises the enable event.
	/// Unloads the skins of a hero or skin prize.
	/// </summary>
	private void OnEnable()
	{
		if (_infoSet && _type == EREWARD_TYPE.HERO || _type == EREWARD_TYPE.SKIN) {
			BundleLoader.Instance.UnloadSkins((EHERO_TYPE)_quantity, false);
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// Resets the slot's style and unloads the skins of a hero or skin prize.
	/// </summary>
	void OnDisable()
	{
		// Reset style
		StopAllCoroutines();
		SystemManager.SetColors(prizes[_currentPrize].gameObject, Color.white, false);
		check.gameObject.SetActive(false);
		if (_type == EREWARD_TYPE.HERO || _type == EREWARD_TYPE.SKIN) {
			BundleLoader.Instance.UnloadSkins((EHERO_TYPE)_quantity, false);
		}
		_isAnimating = false;
	}
	#endregion

	#region Update
	/// <summary>
	/// Raises the update event.
	/// Handles the animation if any.
	/// </summary>
	private void Update() 
	{
		if (!_isAnimating) {
			return;
		}
		float value = 0f;
		
		float elapsed = Time.time - _currentAnimTime;
		
		switch (_easeType) {
		case iTween.EaseType.linear:
			value = SystemManager.Linear(_initAnimValue, _finalAnimValue, elapsed/_targetAnimTime);
			break;
		case iTween.EaseType.easeOutSine:
			value = SystemManager.EaseOutSine(_initAnimValue, _finalAnimValue, elapsed/_targetAnimTime);
			break;
		case iTween.EaseType.easeOutBack:
			value = SystemManager.EaseOutBack(_initAnimValue, _finalAnimValue, elapsed/_targetAnimTime);
			break;
		}
		
		_animMethod(value);
		
		_isAnimating = elapsed < _targetAnimTime;
	}
	#endregion

	#region Contents Setup

	/// <summary>
	/// Sets the slot's info.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="quantity">Quantity.</param>
	/// <param name="isRedeemed">If set to <c>true</c> is redeemed.</param>
	/// <param name="isCurrent">If set to <c>true</c> is current.</param>
	public void SetInfo(EREWARD_TYPE type, int day, int quantity, bool isRedeemed, bool isCurrent, int skinIndex = -1) 
	{
		// Parameters setup
		_type = type;
		_quantity = quantity;
		_skinIndex = skinIndex;
		
		// Meshes setup
		check.gameObject.SetActive(isRedeemed);
		prizeAnimation.SetActive(!isRedeemed);
		if (prizes.Length > 1)
		{
			if (quantity == reward[0])
			{
				_currentPrize = 0;
				prizes[0].enabled = true;
				prizes[1].enabled = false;
			}
			else
			{
				_currentPrize = 1;
				prizes[0].enabled = false;
				prizes[1].enabled = true;
			}
		}
		// Name setup
		if (isRedeemed) {
			LanguageManager.Instance.SetText(20042, quantityText);
			FadeAnimation(0f);
			EndCheckAnimation(1f);
		} else {
			quantityText.text = _quantity.ToString();
		}
		LanguageManager.Instance.SetText(20043, dayText, new object[]{day});
		_infoSet = true;
	}

	/// <summary>
	/// Sets the slot's state to redeemed.
	/// </summary>
	public void SetRedeemed() {
		StartCoroutine(SetRedeemedCoroutine());
	}

	/// <summary>
	/// Animates the redeemed slot.
	/// </summary>
	private IEnumerator SetRedeemedCoroutine() {
		Dictionary<string, string> attrDic = new Dictionary<string, string>();
		Dictionary<string, double> metricsDic = new Dictionary<string, double>();
		switch (_type) {
		case EREWARD_TYPE.COIN:
			yield return new WaitForSeconds(_PRIZE_COPY_DELAY);
			MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, transform.position - Vector3.forward, _quantity, _TOTAL_ANIMATION_TIME, _COIN_ANIMATION_TIME, true);
			PlayerData.Coins += _quantity;
			metricsDic.Add("m_coins_won", _quantity);
			break;
		case EREWARD_TYPE.CRYSTAL:
			yield return new WaitForSeconds(_PRIZE_COPY_DELAY);
			MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.CRYSTAL, transform.position - Vector3.forward, _quantity, _TOTAL_ANIMATION_TIME, _CRYSTAL_ANIMATION_TIME, true);
			PlayerData.Crystals += _quantity;
			metricsDic.Add("m_gems_won", _quantity);
			break;
		case EREWARD_TYPE.HERO:
			PlayerData.UnlockHero((EHERO_TYPE)_quantity);
			attrDic.Add("a_hero_bought", ((EHERO_TYPE)_quantity).ToString());
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_UNLOCK_HERO, ESOUND_TYPE.FX);
			break;
		case EREWARD_TYPE.SKIN:
			PlayerData.SetUnlockedSkin((EHERO_TYPE)_quantity, _skinIndex);
			attrDic.Add("a_hero_selected", ((EHERO_TYPE)_quantity).ToString());
			metricsDic.Add("m_skin_bought", _skinIndex);
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_UNLOCK_HERO, ESOUND_TYPE.FX);
			break;
		}
		metricsDic.Add("m_daily_reward_day", PlayerData.DailyRewards - 1);
		AnalyticsPlugin.Instance.RegisterEvent("daily_reward", attrDic, metricsDic);
		SetupAnimation(1f, 0f, iTween.EaseType.easeOutSine, BouncePrize, _PRIZE_SCALE_TIME);
		
		yield return new WaitForSeconds(_TOTAL_ANIMATION_TIME);
		
		check.gameObject.SetActive(true);
		check.color = Color.clear;
		SetupAnimation(1f, 0f, iTween.EaseType.linear, FadeAnimation, _CHECK_ANIMATION_TIME);
		
		yield return new WaitForSeconds(_CHECK_ANIMATION_TIME);
		
		LanguageManager.Instance.SetText(20042, quantityText);
		SetupAnimation(0f, 1f, iTween.EaseType.easeOutBack, EndCheckAnimation, _CHECK_ANIMATION_TIME / 2f);
	}

	#endregion

	#region Animation
	
	/// <summary>
	/// Sets up a reward redeem animation.
	/// </summary>
	/// <param name="init">Init.</param>
	/// <param name="final">Final.</param>
	/// <param name="easeType">Ease type.</param>
	/// <param name="method">Method.</param>
	private void SetupAnimation(float init, float final, iTween.EaseType easeType, Action<float> method, float time)
	{
		_initAnimValue = init;
		_finalAnimValue = final;
		_easeType = easeType;
		_animMethod = method;
		_targetAnimTime = time;
		_isAnimating = true;
		_currentAnimTime = Time.time;
	}
	
	/// <summary>
	/// Animates the prize bounce.
	/// </summary>
	/// <param name="value">Value.</param>
	private void BouncePrize(float value)
	{
		float scale = -Mathf.Sin(value * _NUM_BOUNCES * Mathf.PI) * (_PRIZE_SCALE_VALUE - 1f) * value + _PRIZE_SCALE_INIT;
		prizes[_currentPrize].transform.localScale = new Vector3(scale, scale, 1f);
	}
	
	/// <summary>
	/// Animates the check fade.
	/// </summary>
	/// <param name="value">Value.</param>
	private void FadeAnimation(float value)
	{
		float scale = (_CHECK_MAX_SCALE - _CHECK_MIN_SCALE) * value + _CHECK_MIN_SCALE;
		check.transform.localScale = new Vector3(scale, scale, 1f);
		check.color = new Color(1f,1f,1f,1 - value);
		float lerp = (1f - _REDEEMED_ALPHA) * value + _REDEEMED_ALPHA;
		Color col = new Color(1f,1f,1f,lerp);
		SystemManager.SetColors(prizes[_currentPrize].gameObject, col, false);
	}

	/// <summary>
	/// Ends the check animation.
	/// </summary>
	/// <param name="value">Value.</param>
	private void EndCheckAnimation(float value)
	{
		float scale = 0.3f * value + _CHECK_MIN_SCALE;
		check.transform.localScale = new Vector3(scale, scale, scale);
	}

	#endregion
}

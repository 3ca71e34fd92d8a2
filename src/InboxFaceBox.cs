using System;
using UnityEngine;

/// <summary>
/// Box from the inbox menu ticker.
/// </summary>
public class InboxFaceBox : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// The update time.
	/// </summary>
	private const float _UPDATE_TIME = 10;

	#endregion

	#region Editor variables

	/// <summary>
	/// The box sprite renderer.
	/// </summary>
	public tk2dSprite boxSprite;

	/// <summary>
	/// The prize sprite renderer.
	/// </summary>
	public tk2dSprite prizeSprite;

	/// <summary>
	/// The timer text.
	/// </summary>
	public tk2dTextMesh timerLoading;

	#endregion

	#region Helpers

	/// <summary>
	/// The prize sprite.
	/// </summary>
	private readonly string[] _PRIZE_SPRITES = 
	{
		"icon_box_1point",
		"icon_box_2points",
		"icon_box_3points"
	};

	/// <summary>
	/// The sprites for each box state.
	/// </summary>
	private readonly string[] _BOX_SPRITES = 
	{
		"icon_box_locked",
		"icon_box_loading",
		"icon_box_ready",
		"icon_box_sent"
	};

	#endregion

	#region Privates

	/// <summary>
	/// The 2d collider of this box.
	/// </summary>
	private Collider2D _coll2d;
	
	/// <summary>
	/// The state of this box.
	/// </summary>
	private EBOX_STATE _state;

	/// <summary>
	/// The prize of this box.
	/// </summary>
	private int _prize;

	/// <summary>
	/// The time when the box state changes to ready.
	/// </summary>
	private DateTime _readyTime;

	/// <summary>
	/// The last time the timer is updated.
	/// </summary>
	private float _lastTime;

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the prize of this box.
	/// </summary>
	/// <value>
	/// The prize of this box.
	/// </value>
	public int Prize
	{
		get
		{
			return _prize;
		}
		set
		{
			_prize = value;
			if(prizeSprite != null && _prize-1 < _PRIZE_SPRITES.Length)
				prizeSprite.SetSprite(_PRIZE_SPRITES[_prize-1]);
		}
	}

	/// <summary>
	/// Gets or sets the state of this box.
	/// </summary>
	/// <value>
	/// The state of the box.
	/// </value>
	public EBOX_STATE State
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			_coll2d.enabled = (_state == EBOX_STATE.READY);
			timerLoading.gameObject.SetActive(value == EBOX_STATE.LOADING);
			boxSprite.SetSprite(_BOX_SPRITES[(int)_state]);
		}
	}

	/// <summary>
	/// Gets or sets the ready time.
	/// </summary>
	/// <value>
	/// The ready time.
	/// </value>
	public DateTime ReadyTime
	{
		get
		{
			return _readyTime;
		}
		set
		{
			_readyTime = value;
		}
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// Called when the script instance is being loaded.
	/// </summary>
	private void Awake()
	{
		_coll2d = GetComponent<Collider2D>();
		_lastTime = Time.time - _UPDATE_TIME;
		State = EBOX_STATE.LOCKED;
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	private void Update()
	{
		if(_state == EBOX_STATE.LOADING && Time.time - _lastTime >= _UPDATE_TIME)
		{
			var delta = (_readyTime - DateTime.Now);
		
			timerLoading.text = delta.Hours + ":" + delta.Minutes.ToString("00");
		}
	}

	#endregion
}

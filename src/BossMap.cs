/*
 * Places the boss marker on the map: SetPosition picks the first level in _hideLevels at or above
 * the player's max level and moves the parent to that level's spot plus _bossPosition, or parks it
 * off-screen. While _isMoving is set, repositioning is frozen until IdleAnimation clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossMap : MonoBehaviour {
	protected Animation _bossAnimation;
	protected AnimatedUI _bossAnimatedUI;
	protected Transform _cachedTransform;
	protected List<int> _hideLevels; // Уровни на которых не отображать битуха
	protected bool _isMoving;
	protected int _currentLevel; // номер текущего уровня в позиционировании битуха
	protected Vector3 _currentLevelPos; // позиция уровня для битуха
	protected Vector3 _bossPosition;
	protected List<Vector3> _levelPositions;

	public int StartLevel {
		get;
		set;
	}

	protected void Awake() {
		_isMoving			= false;
		_bossAnimation		= GetComponent<Animation>();
		_bossAnimatedUI		= GetComponent<AnimatedUI>();
		_cachedTransform	= transform;
		_levelPositions		= new List<Vector3>();
	}

	void Start() {
		SetPosition();
	}

	void OnEnable() {
		SetAnimation();
	}
	
	/// <summary>
	/// Checks the level before goalLevel, so goalLevel 6 matches an entry of 5.
	/// </summary>
	public bool IsHideLevel( int goalLevel ) {
		return _hideLevels.Contains( goalLevel - 1 );
	}
	
	public void SetPosition() {
		if( _isMoving ) { return; }

		int player_level	= PlayerData.MaxLevel;
		
		bool is_find		= false;
		var mapMenu = MenuManager.Instance.mapMenu;
		// The last entry is treated as the highest. With {5,10,15}, a max level of 10 or 16 parks
		// the parent at y 30 and leaves is_find false.
		if( _hideLevels.Contains( player_level ) || player_level > _hideLevels[ _hideLevels.Count - 1 ] ) {
			_cachedTransform.parent.position	= new Vector3( 0.0f, 30.0f, 0.0f );
		} else {
			for( int i = 0; i < _hideLevels.Count; ++i ) {
				// The first entry not below the player's level wins, so level 7 picks 10.
				if( player_level <= _hideLevels[ i ] ) {
					is_find				= true;
					_currentLevel		= _hideLevels[ i ];
					
					break;
				}
			}
		}

		// Level 10 reads Levels[9]; if this check fails, the previous position stays.
		if( is_find && _currentLevel <= mapMenu.Levels.Length && mapMenu.Levels[_currentLevel - 1] != null ) {
			_currentLevelPos = mapMenu.Levels[_currentLevel - 1].transform.position;
			_cachedTransform.parent.position = _currentLevelPos + _bossPosition;
		}
	}

	public virtual void MoveBoss() {
		_isMoving			= true;
	}

	protected virtual void IdleAnimation() {
		_isMoving			= false;
		SetPosition();
	}

	protected virtual void MoveAnimation() {
		_bossAnimation.Stop();
	}
	
	protected void SetAnimation() {
		if( _isMoving ) {
			MoveAnimation();
		} else {
			var list = _hideLevels;
			var mapMenu = MenuManager.Instance.mapMenu;
			
			// At the last entry, while the face marker moves, this only repositions.
			if (list[list.Count - 1] == PlayerData.MaxLevel && mapMenu.playerFace.Moving) {
				_isMoving = false;
				SetPosition();
			} else {
				IdleAnimation();
			}
		}
	}
}

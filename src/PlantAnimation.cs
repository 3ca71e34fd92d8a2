/*
 * Fires a plant's contact animation trigger when an enemy enters its 2D trigger or the player
 * presses it. It enables its Animator when a level or arena enters PLAYING and disables it in the
 * other listed states. A press also forwards the touch to HitBackground on
 * PoolManager.Instance.Background.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class PlantAnimation : MonoBehaviour {
	private Animator _animator;
	
	private int _contactHash;
	
	/// <summary>
	/// Counts enemies currently inside the trigger. The animation fires only when the count goes
	/// from 0 to 1, so overlapping enemies don't retrigger it.
	/// </summary>
	private int _enemiesAbove;

    private tk2dUIItem _uiItem;

    private void Awake() {		
		_enemiesAbove = 0;
		_animator = GetComponent<Animator>();
		_contactHash = Animator.StringToHash("Blarghini");
        _uiItem = GetComponent<tk2dUIItem>();
	}

    private void OnEnable() {
		LevelManager.EventNewLevelState += LevelStateChanged;
		ArenaManager.EventNewArenaState += ArenaStateChanged;
    }

    private void OnDisable() {
		LevelManager.EventNewLevelState -= LevelStateChanged;
		ArenaManager.EventNewArenaState -= ArenaStateChanged;
	}
	
	private void OnTriggerEnter2D(Collider2D other){
		Enemy enemy = other.GetComponent<Enemy>();
		if(enemy == null)
			return;
		
		if(_enemiesAbove == 0){
			_animator.SetTrigger(_contactHash);
		}
		_enemiesAbove++;
	}

    private void OnTriggerExit2D(Collider2D other) {
		Enemy enemy = other.GetComponent<Enemy>();
		// Counts only Enemy colliders, matching OnTriggerEnter2D so the count stays balanced.
		if(enemy != null)
			_enemiesAbove--;
	}

    private void LevelStateChanged(ELEVEL_STATE previous, ELEVEL_STATE current){
		switch(current){
		case ELEVEL_STATE.PLAYING:
			_animator.enabled = true;
			break;
		case ELEVEL_STATE.START:
		case ELEVEL_STATE.COUNTDOWN:
		case ELEVEL_STATE.PAUSE:
		case ELEVEL_STATE.SUCCESS:
		case ELEVEL_STATE.HERO_CAUGHT:
		case ELEVEL_STATE.MISSION_FAIL:
		case ELEVEL_STATE.GAME_OVER:
			// Disabling the Animator halts the plant's animation. States not listed leave it
			// unchanged.
			_animator.enabled = false;
			break;
		}
	}

    private void ArenaStateChanged(EARENA_STATE previous, EARENA_STATE current) {
		switch(current){
		case EARENA_STATE.PLAYING:
			_animator.enabled = true;
			break;
		case EARENA_STATE.START:
		case EARENA_STATE.COUNTDOWN:
		case EARENA_STATE.PAUSE:
		case EARENA_STATE.HERO_CAUGHT:
		case EARENA_STATE.GAME_OVER:
			_animator.enabled = false;
			break;
		}
	}

    private void Pressed() {
		_animator.SetTrigger(_contactHash);
        PoolManager.Instance.Background.HitBackground(_uiItem);
    }
}

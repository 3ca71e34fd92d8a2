/*
 * Extends the game HUD so that showing or hiding it also toggles the next-player and timer
 * widgets. While enabled, it listens for arena state changes. It fires the timer's timeout effect,
 * and hides or restores the next-player widget and the combo around the hero being caught.
 */
using UnityEngine;

public class ArenaHUD : GameHUD
{
	#region SERIALIZED VARIABLES
	public NextPlayerHUD nextPlayerHUD;
	public TimerHUD timerHUD;
	#endregion

    #region MONOBEHAVIOUR_METHODS
    private void OnEnable() {
        ArenaManager.EventNewArenaState += this.ArenaStateChanged;
    }

    private void OnDisable() {
        ArenaManager.EventNewArenaState -= this.ArenaStateChanged;
    }
    #endregion

    #region OVERWRITEN_METHODS
    public override void Hide() {
        base.Hide();
        this.nextPlayerHUD.gameObject.SetActive(false);
        this.timerHUD.gameObject.SetActive(false);
    }

    public override void Show() {
        base.Show();
        this.nextPlayerHUD.gameObject.SetActive(true);
        this.timerHUD.gameObject.SetActive(true);
    }
    #endregion

    #region CALLBACKS
    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState) {
        // The timeout effect plays only for a game over that did not come straight from
        // HERO_CAUGHT and that happened with the timer at or below zero.
        if (newState == EARENA_STATE.GAME_OVER && previousState != EARENA_STATE.HERO_CAUGHT && ArenaManager.GetInstance().TimeOutTimer <= 0 ) {
            this.timerHUD.TimeOut();
        } else if (newState == EARENA_STATE.HERO_CAUGHT) {
            this.nextPlayerHUD.gameObject.SetActive(false);
            this.HideCombo();
        } else if (previousState == EARENA_STATE.HERO_CAUGHT) {
            this.nextPlayerHUD.gameObject.SetActive(true);
            this.ShowCombo();
        }
    }
    #endregion
}

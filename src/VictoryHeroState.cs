/*
 * The hero's victory state. Start runs a coroutine on the hero that waits out the victory
 * animation time and then opens the win menu. Only IDLE leaves this state.
 */
using UnityEngine;
using System.Collections;

public class VictoryHeroState : HeroState 
{
    #region Private constants
    private const float _VICTORY_ANIMATION_TIME = 1.4f;
    #endregion

    #region Constructors
    public VictoryHeroState(Hero hero):base(hero, EHERO_STATE.VICTORY)
    {

    }
    #endregion
    
    #region HeroState implemented methods
	public override HeroState ChangeState (EHERO_STATE newState)
    {
        HeroState nextState = base.ChangeState(newState);

        switch(newState)
        {
            case EHERO_STATE.IDLE:
                nextState = new IdleHeroState(_hero).Start();
                break;
        }

        return nextState;
	}

    public override HeroState Start ()
    {
        _hero.StartCoroutine(VictoryEnded());

        return base.Start();
    }

    private IEnumerator VictoryEnded()
    {
        // This is a fixed 1.4-second wait. The coroutine runs on the hero and is not stopped by
        // ChangeState, so the win menu still opens after a switch to idle.
        yield return new WaitForSeconds(_VICTORY_ANIMATION_TIME);

        LevelUIManager.GetInstance().ActivateWinMenu();
    }
    #endregion
}

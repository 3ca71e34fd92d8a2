/*
 * The hero's menu state. Only IDLE leaves it, through a newly built and started idle state, and
 * every other request returns this state.
 */
using UnityEngine;

public class MenuHerostate : HeroState 
{    
    #region Constructors
    public MenuHerostate(Hero hero):base(hero, EHERO_STATE.MENU)
    {

    }
    #endregion

    #region HeroState implemented methods
	public override HeroState ChangeState (EHERO_STATE newState)
    {
        var nextState = base.ChangeState(newState);

        switch(newState)
        {
            case EHERO_STATE.IDLE:
                nextState = new IdleHeroState(_hero).Start();
                break;
        }

        return nextState;
    }
	#endregion
}

/*
 * The hero's storyboard state. It stays put on every request except IDLE, which builds, starts and
 * returns a new idle state.
 */
using UnityEngine;

public class StoryboardHeroState : HeroState 
{    
    #region Constructors
    public StoryboardHeroState(Hero hero):base(hero, EHERO_STATE.STORYBOARD)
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

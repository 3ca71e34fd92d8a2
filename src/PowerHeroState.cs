/*
 * The hero's power state. A request for idle or game over builds and starts that state, and any
 * other request returns this state.
 */
using UnityEngine;

public class PowerHeroState : HeroState 
{
    #region Constructors
    public PowerHeroState(Hero hero):base(hero, EHERO_STATE.POWER)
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
            case EHERO_STATE.GAME_OVER:
                nextState = new GameOverHeroState(_hero).Start();
                break;
        }

        return nextState;
    }

    public override void AnimationCompleted (tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip)
    {
        // Only the POWER animation finishing hands control back through the hero's Idle call. Any
        // other clip finishing is ignored.
        if(_hero.CurrentAnimation == EHERO_ANIMATION.POWER)
        {
            _hero.Idle();
        }
    }

	#endregion
}

/*
 * The hero's idle state and the hub of its transitions. ChangeState builds, starts and returns a
 * shoot, caught, victory, game-over, storyboard or menu state, and ignores other requests. Start
 * may leave idle at once, so callers must keep its return value as the current state rather than
 * this object.
 */
using UnityEngine;

public class IdleHeroState : HeroState 
{    
    #region Constructors
    public IdleHeroState(Hero hero):base(hero, EHERO_STATE.IDLE)
    {

    }
    #endregion

    #region HeroState implemented methods
	public override HeroState ChangeState (EHERO_STATE newState)
    {
        var nextState = base.ChangeState(newState);

        switch(newState)
        {
            case EHERO_STATE.SHOOT:
                nextState = new ShootHeroState(_hero).Start();
                break;
            case EHERO_STATE.CAUGHT:
                nextState = new CaughtHeroState(_hero).Start();
                break;
            case EHERO_STATE.VICTORY:
                nextState = new VictoryHeroState(_hero).Start();
                break;
            case EHERO_STATE.GAME_OVER:
                nextState = new GameOverHeroState(_hero).Start();
                break;
            case EHERO_STATE.STORYBOARD:
                nextState = new StoryboardHeroState(_hero).Start();
                break;
            case EHERO_STATE.MENU:
                nextState = new MenuHerostate(_hero).Start();
                break;
        }

        return nextState;
	}

	public override HeroState Start ()
	{
        var currentBall = GameManager.Instance.GameAssets.CurrentBall;

        // Shoots at once only if enemies are waiting and a ball exists that is not still
        // activating. For example, two waiting enemies with a null ball do not trigger a shot.
        if(_hero.EnemiesWaiting.Count > 0 && currentBall != null && !currentBall.IsActivating)
        {
            return ChangeState(EHERO_STATE.SHOOT);
        }
        else if(GameManager.Instance.GameMode == EGAME_MODE.LEVEL 
                && LevelManager.GetInstance().CurrentState.StateType == ELEVEL_STATE.SUCCESS
                && GameManager.Instance.Hero.CurrentState.StateType != EHERO_STATE.VICTORY)
        {
            // Reached in level mode once the level state is SUCCESS. The check on the hero's
            // current state keeps an ongoing victory from being started again.
            return ChangeState(EHERO_STATE.VICTORY);
        }

        return this;
	}
	#endregion
}

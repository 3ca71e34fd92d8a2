/*
 * The hero's final state. Start stops all FX-type sounds. Every change request first stops the
 * eating loop, and only POWER leaves, to a newly started power state. Any other request returns
 * this state.
 */
using UnityEngine;

public class GameOverHeroState : HeroState 
{
    #region Constructors
    public GameOverHeroState(Hero hero):base(hero, EHERO_STATE.GAME_OVER)
    {

    }
    #endregion
    
    #region HeroState implemented methods
    public override HeroState ChangeState (EHERO_STATE newState)
    {
        SmashTime_SoundManager.GetInstance().Stop(ESOUND.FX_ENEMY_EATING_HERO_LOOP, true);

        return newState == EHERO_STATE.POWER ? new PowerHeroState(_hero).Start() : base.ChangeState(newState);
    }

    public override HeroState Start ()
    {
        SmashTime_SoundManager.GetInstance().Stop(ESOUND_TYPE.FX);

        return base.Start();
    }
    #endregion
}

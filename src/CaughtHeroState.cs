/*
 * The hero's caught state. Start makes the enemies-eating-hero animator visible on the "UI" layer
 * at a fixed local position, then reports the catch to the game manager. Only POWER and GAME_OVER
 * lead out of this state, and both exits first stop the looping eating sound. For any other
 * request, the base ChangeState returns this same state.
 */
using UnityEngine;

public class CaughtHeroState : HeroState 
{
    #region Private readonly variables
    private readonly Vector3 _HERO_CAUGHT_POSITION = new Vector3(100, -1, 5);
    #endregion

    #region Constructors
    public CaughtHeroState(Hero hero):base(hero, EHERO_STATE.CAUGHT)
    {

    }
    #endregion

    #region HeroState implemented methods
    public override HeroState ChangeState (EHERO_STATE newState)
    {
        var nextState = base.ChangeState(newState);

        switch(newState)
        {
            case EHERO_STATE.POWER:
                SmashTime_SoundManager.GetInstance().Stop(ESOUND.FX_ENEMY_EATING_HERO_LOOP, true);
                // Only the POWER exit hides the eating animation. The GAME_OVER exit leaves it
                // active.
                GameManager.Instance.GameAssets.enemiesEatingHero.gameObject.SetActive(false);
                nextState = new PowerHeroState(_hero).Start();
                break;
            case EHERO_STATE.GAME_OVER:
                SmashTime_SoundManager.GetInstance().Stop(ESOUND.FX_ENEMY_EATING_HERO_LOOP, true);
                nextState = new GameOverHeroState(_hero).Start();
                break;
        }

        return nextState;
    }

    public override HeroState Start ()
    {
        var enemiesEatingHeroAnimator = GameManager.Instance.GameAssets.enemiesEatingHero;
        enemiesEatingHeroAnimator.gameObject.SetActive(true);
        enemiesEatingHeroAnimator.gameObject.layer = LayerMask.NameToLayer("UI");
        enemiesEatingHeroAnimator.transform.localPosition = _HERO_CAUGHT_POSITION;

        // The animation is placed and shown before the game manager is told that the hero was
        // caught.
        GameManager.Instance.HeroCaught();

        return base.Start();
    }
    #endregion
}

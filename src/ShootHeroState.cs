/*
 * Start gathers the current ball and the first waiting group's knocked-down list, then either
 * returns another state or shoots and stays in this one; ChangeState builds and starts the next
 * state, and AnimationCompleted sends the hero idle once the attack clip ends.
 */
using UnityEngine;

public class ShootHeroState : HeroState {

    public ShootHeroState(Hero hero) : base(hero, EHERO_STATE.SHOOT) {
    }

    public override HeroState ChangeState(EHERO_STATE newState) {
        // States not listed below keep whatever the base class returns.
        HeroState heroState = base.ChangeState(newState);
        switch (newState) {
            case EHERO_STATE.IDLE:
                heroState = new IdleHeroState(_hero).Start();
                break;
            case EHERO_STATE.CAUGHT:
                heroState = new CaughtHeroState(_hero).Start();
                break;
            case EHERO_STATE.GAME_OVER:
                heroState = new GameOverHeroState(_hero).Start();
                break;
        }
        return heroState;
    }
    
    public override HeroState Start() {
        Ball ball = GameManager.Instance.GameAssets.CurrentBall;
        var smashedList = _hero.EnemiesWaiting[0].SmashedList;
        
        if (_hero.PreventHeroShoot) {
            return _hero.CurrentState;
        }

        if(smashedList == null || smashedList.Count == 0) {
            _hero.EnemiesWaiting.RemoveAt(0);
            // A hero already in WAIT_DIE restarts that state rather than going idle.
            return _hero.CurrentState.StateType == EHERO_STATE.WAIT_DIE ? _hero.CurrentState.Start() : ChangeState(EHERO_STATE.IDLE);
        }

        if (ball == null || ball.IsActivating) {
            return ChangeState(EHERO_STATE.IDLE);
        }
        ball.Shoot(smashedList[0]);

        // The group is dropped only when the shot leaves its list empty.
        if(smashedList.Count == 0) {
            _hero.EnemiesWaiting.RemoveAt(0);
        }
        return this;
    }

    public override void AnimationCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) {
        if (_hero.CurrentAnimation == EHERO_ANIMATION.ATTACK) {
            _hero.Idle();
        }
    }
}

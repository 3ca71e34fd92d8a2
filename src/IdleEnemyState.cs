/*
 * An enemy's idle state. Start plays the idle animation and returns this state; ChangeState
 * answers a request by building and starting the matching next state.
 */
using UnityEngine;

public class IdleEnemyState : EnemyState {
    //--------------------------------------------------------------------
    public IdleEnemyState(Enemy enemy) : base(enemy, EENEMY_STATE.IDLE) {
    }

    //--------------------------------------------------------------------
    public override EnemyState ChangeState(EENEMY_STATE newState) {
        // The base result is kept for any request not handled below, and for SMASHED when
        // IsSmashPossible is false.
        EnemyState state = base.ChangeState(newState);

        switch (newState) {
            case EENEMY_STATE.MOVE: {
                    state = new MoveEnemyState(_enemy).Start();
                    break;
                }

            case EENEMY_STATE.SMASHED: {
                    if (IsSmashPossible())
                        state = new SmashedEnemyState(_enemy).Start();
                    break;
                }

            case EENEMY_STATE.ATTACK: {
                    state = new AttackEnemyState(_enemy).Start();
                    break;
                }
        }

        return state;
    }

    //--------------------------------------------------------------------
    public override EnemyState Start() {
        _enemy.PlayAnimation(EENEMY_ANIMATIONS.IDLE);
        return this;
    }
}

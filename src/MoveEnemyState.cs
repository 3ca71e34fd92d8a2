/*
 * Moving state of an enemy; ChangeState starts a new idle or attack state, or a smashed state when
 * all active behaviors allow it, and stays in this state for any other request.
 */
using UnityEngine;

public class MoveEnemyState : EnemyState {
    //--------------------------------------------------------------------
    public MoveEnemyState(Enemy enemy) : base(enemy, EENEMY_STATE.MOVE) {
    }

    //--------------------------------------------------------------------
    public override EnemyState ChangeState(EENEMY_STATE newState) {
        EnemyState state = base.ChangeState(newState);

        switch (newState) {
            case EENEMY_STATE.IDLE: {
                    state = new IdleEnemyState(_enemy).Start();
                    break;
                }

            case EENEMY_STATE.SMASHED: {
                    // A refused smash leaves state as this, so the enemy keeps moving.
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
}

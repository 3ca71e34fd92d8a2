/*
 * Attack state of an enemy: ChangeState returns a newly started idle state for IDLE, a started
 * smashed state for SMASHED when every active behavior allows it, and this state otherwise.
 */
using UnityEngine;

public class AttackEnemyState : EnemyState {
    //--------------------------------------------------------------------
    public AttackEnemyState(Enemy enemy) : base(enemy, EENEMY_STATE.ATTACK) {
    }

    //--------------------------------------------------------------------
    public override EnemyState ChangeState(EENEMY_STATE newState) {
        // The default is this state, so unhandled or refused requests keep the enemy attacking.
        EnemyState state = base.ChangeState(newState);

        switch (newState) {
            case EENEMY_STATE.IDLE: {
                    state = new IdleEnemyState(_enemy).Start();
                    break;
                }

            case EENEMY_STATE.SMASHED: {
                    if (IsSmashPossible())
                        state = new SmashedEnemyState(_enemy).Start();
                    break;
                }
        }

        return state;
    }
}

/*
 * Smashed state: starting it raises the enemy's depth and calls its Smash, evolving is refused,
 * and another smash request while smashed can report the enemy's death to the enemy manager.
 */
using UnityEngine;

public class SmashedEnemyState : EnemyState {
    //--------------------------------------------------------------------
    public SmashedEnemyState(Enemy enemy) : base(enemy, EENEMY_STATE.SMASHED) {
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
                    // Death is reported only when attack power is below the original life;
                    // otherwise nothing happens and this state is kept.
                    if (GameManager.Instance.AttackPower < _enemy.OriginalLife) {
                        EnemyManager.Instance.EnemyDied(_enemy, true, true);
                    }
                    break;
                }
        }

        return state;
    }

    //--------------------------------------------------------------------
    public override EnemyState Start() {
        Vector3 pos = _enemy.CachedTransform.position;
        // The depth is 2 above the y + 40 used while walking, e.g. y = 10 gives z = 52 instead of
        // 50.
        pos.z = pos.y + 40f + 2f;
        _enemy.CachedTransform.position = pos;
        _enemy.Smash();
        return base.Start();
    }

    //--------------------------------------------------------------------
    public override bool IsEvolvingPossible() {
        return false;
    }
}

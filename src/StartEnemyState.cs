/*
 * Entry state of an enemy: starting it runs the configured start behavior if registered, else asks
 * the enemy to go idle; IDLE and SMASHED requests are honored, and evolving is refused.
 */
using UnityEngine;

public class StartEnemyState : EnemyState {

    //--------------------------------------------------------------------
    public StartEnemyState(Enemy enemy) : base(enemy, EENEMY_STATE.START) {

    }

    //--------------------------------------------------------------------
    public EENEMY_SPAWN_TYPE SpawnType { get; set; }

    //--------------------------------------------------------------------
    public override EnemyState ChangeState(EENEMY_STATE newState) {
        EnemyState state = base.ChangeState(newState);

        switch (newState) {
            case EENEMY_STATE.IDLE: {
                    state = new IdleEnemyState(_enemy).Start();
                    break;
                }

            case EENEMY_STATE.SMASHED: {
                    // Unlike the other states, this smash skips IsSmashPossible, so active
                    // behaviors cannot veto it.
                    state = new SmashedEnemyState(_enemy).Start();
                    break;
                }
        }

        return state;
    }

    //--------------------------------------------------------------------
    public override EnemyState Start() {
        // Without a registered start behavior the enemy's own ChangeState is asked for IDLE, yet
        // this method still returns this instance.
        if (_enemy.BehaviorsData.Behaviors.ContainsKey(_enemy.BehaviorsData.StartBehavior))
            _enemy.BehaviorsData.Behaviors[_enemy.BehaviorsData.StartBehavior].Start();
        else
            _enemy.ChangeState(EENEMY_STATE.IDLE);
        return this;
    }

    //--------------------------------------------------------------------
    public override bool IsEvolvingPossible() {
        return false;
    }
}

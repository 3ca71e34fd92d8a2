/*
 * Base for enemy states, each holding its enemy and state type; ChangeState returns the state to
 * use next, and subclasses override it to build and start new states while the base keeps the
 * current one.
 */
using UnityEngine;

public class EnemyState {
    //--------------------------------------------------------------------
    public EENEMY_STATE StateType { get; private set; }

    //--------------------------------------------------------------------
    protected Enemy _enemy;

    //--------------------------------------------------------------------
    public EnemyState(Enemy enemy, EENEMY_STATE state) {
        StateType = state;
        _enemy = enemy;
    }

    //--------------------------------------------------------------------
    public virtual EnemyState ChangeState(EENEMY_STATE newState) {
        // Returning this means no transition; subclasses call it first and keep its result for
        // requests they do not handle.
        return this;
    }

    //--------------------------------------------------------------------
    public virtual EnemyState Start() {
        return this;
    }

    //--------------------------------------------------------------------
    public virtual void Update(float deltaTime) {
    }

    //--------------------------------------------------------------------
    public bool IsSmashPossible() {
        bool isAbleToSmash = true;
        // One refusing active behavior is enough to refuse the smash; with no active behaviors the
        // loop never runs and the answer is true.
        for (int i = 0; i < _enemy.BehaviorsData.ActiveBehaviors.Count; i++) {
            if (!_enemy.BehaviorsData.ActiveBehaviors[i].IsSmashPossible()) {
                isAbleToSmash = false;
                break;
            }
        }

        return isAbleToSmash;
    }

    //--------------------------------------------------------------------
    public virtual bool IsEvolvingPossible() {
        return true;
    }
}

/*
 * Worm head jump behavior that only passes its type and callbacks to the base EnemyBehavior.
 */
using UnityEngine;
using System.Collections.Generic;

public class WormHeadJumpBehavior : EnemyBehavior {
    //--------------------------------------------------------------------
    public WormHeadJumpBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.WORM_HEAD_JUMP, callbacks) {
    }
}

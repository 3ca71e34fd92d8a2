/*
 * Boss behavior that picks how many minions to spawn and asks the boss to begin spawning them.
 * Each SpawnEnemy call then spawns one jump-walk enemy beside the boss, raises the shared
 * next-enemy speed and counts down SpawnEnemiesCount. SpawnEnemiesComplete ends the behavior.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnJumpEnemiesBehavior : EnemyBehavior
{
    public int SpawnEnemiesCount { get; set; }

    private const int _MIN_SPAWN_ENEMIES = 4;
    private const int _MAX_SPAWN_ENEMIES = 7;

    public SpawnJumpEnemiesBehavior( Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks ) : base( enemy, EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES, callbacks )
    {
    }

    public override void Start()
    {
        base.Start();

        // Integer Random.Range excludes its upper bound, so the +1 makes the count 4 to 7
        // inclusive.
        SpawnEnemiesCount = Random.Range( _MIN_SPAWN_ENEMIES, (_MAX_SPAWN_ENEMIES + 1) );
        ((BossEnemy)_enemy).SpawnJumpEnemies();
    }


    public void SpawnEnemiesComplete()
    {
        Stop();
    }

    public void SpawnEnemy()
    {
        // A boss with no life left spawns nothing and leaves the count unchanged.
        if ( _enemy.RealLife == 0 )
        {
            return;
        }

        if ( _enemy.BehaviorsData.NextEnemySpeed < ((BossEnemy)_enemy).AttackEnemiesMaxSpeed )
        {
            // Speed climbs 0.5 per spawn and is clamped to the boss maximum; e.g. 2.8 with a
            // maximum of 3.0 becomes 3.3, then 3.0.
            _enemy.BehaviorsData.NextEnemySpeed += 0.5f;

            if ( _enemy.BehaviorsData.NextEnemySpeed >= ((BossEnemy)_enemy).AttackEnemiesMaxSpeed )
            {
                _enemy.BehaviorsData.NextEnemySpeed = ((BossEnemy)_enemy).AttackEnemiesMaxSpeed;
            }
        }

        int       life          = ((BossEnemy)_enemy).JumpEnemyLife();
        Vector3 position      = _enemy.CachedTransform.position;
        // Random.Range(1, 3) returns 1 or 2, so the minion appears one unit to the left or right
        // at random.
        position.x += Random.Range( 1, 3 ) == 1 ? -1.0f : 1.0f;
        position.z -= 4.0f;

        ((BossEnemy)_enemy).SpawnEnemy( life, position, EENEMY_BEHAVIOR.JUMP_WALK, 0.5f );

        SpawnEnemiesCount--;
    }
}

/*
 * Releases a fixed number of minions from the boss in the order its behaviour data gives, then
 * ends itself. Start zeroes the counter and timer so the first minion appears on the first active
 * Update; each later timer expiry spawns the next or, when all are out, calls Stop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpawnAttackEnemiesBehavior : EnemyBehavior
{
    private const float _SPAWN_ENEMY_TIME_INTERVAL = 0.3f;
    private const float _DELAY_AFTER_ATTACK = 1.0f;
    
    private float _spawnEnemyTime;
    private Vector3 _spawnPosition;
    private int _spawnedEnemiesCount;
    private readonly int _attackEnemiesCount;
    public SpawnAttackEnemiesBehavior(int attackEnemiesCount, Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.SPAWN_ATTACK_ENEMIES, callbacks)
    {
        _attackEnemiesCount = attackEnemiesCount;
    }

    public override void Start()
    {
        base.Start();
        _spawnedEnemiesCount = 0;
        _spawnEnemyTime = 0;
        // Captured once, so every minion appears at this spot even if the boss moves.
        _spawnPosition = _enemy.CachedTransform.position;
        _spawnPosition.z += 0.5f;
    }

    public override void Update(float deltaTime)
    {
        if (!IsActive)
        {
            return;   
        }
        _spawnEnemyTime -= deltaTime;
        if(_spawnEnemyTime > 0) return;
        if (_spawnedEnemiesCount < _attackEnemiesCount)
        {
            // The counter doubles as the index, so the type list must hold at least
            // _attackEnemiesCount entries.
            EENEMY_TYPE enemyType = _enemy.BehaviorsData.AttackEnemiesType[_spawnedEnemiesCount];
            EnemySpawn spawn = new EnemySpawn
            {
                EnemyWave = _enemy.BehaviorsData.EnemyWave,
                EnemyType = enemyType,
                IsForcedSpawn = false,
                StartBehavior = EENEMY_BEHAVIOR.JUMP_ATTACK_HERO,
                SpawnPosition = _spawnPosition,
                StartPosition = _spawnPosition,
                StartDelay = 0f,
                Life = EnemyData.LIFE[enemyType],
                InsideBossAttack = true,
                InsideBoss = true,
                RunSpeed = 1f,
                WavePath = null
            };
            _spawnedEnemiesCount += 1;
            EnemyManager.Instance.SpawnEnemy(spawn);
            // With three minions they appear near 0, 0.3 and 0.6 seconds, and Stop follows about a
            // second later.
            _spawnEnemyTime = _spawnedEnemiesCount == _attackEnemiesCount ? _DELAY_AFTER_ATTACK : _SPAWN_ENEMY_TIME_INTERVAL;
        }
        else
        {
            // Reached on the expiry after the final delay, or on the first Update when the count
            // is zero.
            Stop();
        }
    }
}

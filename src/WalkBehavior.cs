/*
 * Plays the walk animation on start and, while active, moves the enemy each frame by the shared
 * RunVector times the frame time.
 */
using System.Collections.Generic;
using UnityEngine;

public class WalkBehavior : EnemyBehavior
{
    public WalkBehavior( Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks ) : base( enemy, EENEMY_BEHAVIOR.WALK, callbacks )
    {
    }

    public override void Start()
    {
        base.Start();

        _enemy.PlayAnimation( EENEMY_ANIMATIONS.WALK );
    }

    public override void Update( float deltaTime )
    {
        if ( !IsActive ) return;

        Vector3 currentPosition = _enemy.CachedTransform.position;

        currentPosition.x += _enemy.BehaviorsData.RunVector.x * deltaTime;
        currentPosition.y += _enemy.BehaviorsData.RunVector.y * deltaTime;
        // z is always y + 40, the same rule TargetHeroBehavior uses for walkers, so lower enemies
        // get a smaller z.
        currentPosition.z = currentPosition.y + 40.0f;

        _enemy.CachedTransform.position = currentPosition;
    }
}

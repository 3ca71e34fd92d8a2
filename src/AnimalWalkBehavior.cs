/*
 * While active, moves the animal each frame by RunVector scaled by the frame time. Z is kept equal
 * to y, the same convention the path walker follows.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalWalkBehavior : AnimalBehavior
{
	public AnimalWalkBehavior(Animal animal, Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(animal, EANIMAL_BEHAVIOR.WALK, callbacks) { }

	public override void Update(float deltaTime)
	{
		if (!IsActive)
		{
			return;
		}
		
		Vector3 pos = _animal.CachedTransform.position;
		pos.x += _animal.BehaviorsData.RunVector.x * deltaTime;
		pos.y += _animal.BehaviorsData.RunVector.y * deltaTime;
		pos.z = pos.y;
		
		_animal.CachedTransform.position = pos;
	}
}

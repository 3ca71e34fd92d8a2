/*
 * Moves an enemy in a straight line from where it stood onto its TargetAnimal, taking as long as
 * the EAT_ANIMAL clip. AnimalEaten reports the eaten animal, and Stop deactivates that animal and
 * reports the enemy as evolved. TargetAnimal must be set before Start, because Update reads it
 * every frame. While the jump runs, the enemy can be neither smashed nor evolved.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EatAnimalBehavior : EnemyBehavior
{
	private readonly float _sideLimit;

	private readonly float _topLimit;

	public Animal TargetAnimal { get; set; }

	private Vector3 _jumpPosition;

	private float _jumpDuration;

	private float _currentTime;

	public EatAnimalBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.EAT_ANIMAL, callbacks)
	{
		// Scales 6 by the screen's aspect ratio: at 1920x1080 the limit is 6 / 1080 * 1920 ≈
		// 10.67.
		_sideLimit = (_SPECIAL_BEHAVIOR_SIDE_LIMIT / (float) Screen.height) * (float) Screen.width;
		_topLimit = _SPECIAL_BEHAVIOR_TOP_LIMIT;
	}

	public override void Start()
	{
		base.Start();

		_jumpPosition = _enemy.CachedTransform.position;
		_jumpDuration = _enemy.ClipLength(EENEMY_ANIMATIONS.EAT_ANIMAL);
		_currentTime = 0f;
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.EAT_ANIMAL);
	}

	public override void Update(float deltaTime)
	{
		if (!IsActive) return;

		_currentTime += deltaTime;
		// Vector2.Lerp clamps t, so once the time passes the clip length the enemy stays on the
		// animal.
		Vector2 tempPos = Vector2.Lerp(_jumpPosition, TargetAnimal.CachedTransform.position, (_currentTime / _jumpDuration));
		_enemy.CachedTransform.position = new Vector3(tempPos.x, tempPos.y, tempPos.y + 40f - _SMASH_MIN_APLHA);

		base.Update(deltaTime);
	}

	public void AnimalEaten(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{
		AnimalManager.Instance.AnimalEaten(TargetAnimal);
	}

	public override void Stop()
	{
		AnimalManager.Instance.DeactivateAnimal(TargetAnimal);

		EnemyManager.Instance.EnemyEvolved(_enemy);

		base.Stop();
	}

	public override bool IsSmashPossible()
	{
		return !IsActive;
	}

	public override bool IsEvolvingPossible()
	{
		return !IsActive;
	}

	public bool InEatAnimalArea()
	{
		return (_enemy.CachedTransform.position.y < _topLimit && Mathf.Abs(_enemy.CachedTransform.position.x) < _sideLimit);
	}
}

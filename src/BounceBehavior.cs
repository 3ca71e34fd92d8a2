/*
 * Moves a bouncing enemy back and forth across its wave. Each bounce builds a two-point path from
 * the enemy's position to a spot on the opposite side, and that spot depends on the wave
 * orientation. Update slides the enemy along the path only while its IsBounceOffGround flag is
 * set. When the enemy gets within POSITION_TOLERANCE of the landing spot and is no longer
 * bouncing, the flag is cleared and the next bounce is planned at once, so bouncing repeats until
 * the behavior stops.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The BounceBehavior active when an enemy walks on the top of the wave, and is being chased by the SecondHeroMain.
/// The enemy goes into a caution mode, where it starts jumping from the top wave to the opposite corner of the wave, 
/// every time the SecondHeroMain is about to attack it. The enemy goes into bounce mode during the jump:
/// instead of having its position interpolated over a set wave path, the enemy position is interpolated over a jump path that
/// goes from its current position to an opposite corner. Once the enemy lands on its landing position:
///  - if TargetHeroBehavior is active, the enemy lands until it gets out of the wave
///  - if TargetHeroBehavior is not active, the enemy continues with another bounce
/// </summary>
public class BounceBehavior : EnemyBehavior
{
	/// <summary>
	/// Seconds one bounce takes, read once from the enemy. The enemy must be a BouncerEnemy, or the
	/// cast in the constructor throws.
	/// </summary>
	private readonly float _bounceDuration;
	
	private readonly List<Vector3> _bouncePath;

	/// <summary>
	/// Fixed at construction, so every bounce uses the orientation the wave had when the behavior
	/// was created.
	/// </summary>
	private readonly EWAVE_ORIENTATION _waveOrientation;

	private Vector3 _landPosition;	// position where the enemy lands after the end of the jump

	/// <summary>
	/// Time spent in the current bounce. Bounce resets it to zero, and Update clamps it to
	/// _bounceDuration so the path fraction never goes past 1.
	/// </summary>
	private float _currentBounceTime;

	public BounceBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.BOUNCE, callbacks)
	{
		_bouncePath = new List<Vector3>();
		_bounceDuration = ((BouncerEnemy)enemy).BounceDuration;
		_waveOrientation = _enemy.BehaviorsData.EnemyWave.orientation;
		_currentBounceTime = 0;
	}

	public override void Start()
	{
		base.Start();

		Bounce();
	}

	public override void Update(float deltaTime)
	{
		// Nothing moves until the enemy marks itself off the ground, so after each landing the
		// enemy waits for that flag before the next jump starts.
		if (IsActive == false || ((BouncerEnemy)_enemy).IsBounceOffGround == false)
		{
			return;
		}


		_currentBounceTime += Time.deltaTime;
		if (_currentBounceTime > _bounceDuration)
			_currentBounceTime = _bounceDuration;

		// Fraction of the bounce done. Per scales it to 0..100 and back, so 0.25 s into a 0.5 s
		// bounce gives 0.5, the midpoint of the path.
		float t = _currentBounceTime / _bounceDuration;

		float per = Mathf.Lerp(0, 100f, t);

		_enemy.CachedTransform.position = iTween.PointOnPath(_bouncePath.ToArray(), per / 100);

		// If bouncing ends, reset enemy position
		if (Mathf.Abs(_enemy.CachedTransform.position.x - _landPosition.x) <= POSITION_TOLERANCE && 
			Mathf.Abs(_enemy.CachedTransform.position.y - _landPosition.y) <= POSITION_TOLERANCE)
		{
			if ((((BouncerEnemy) _enemy).IsBouncing == false))
			{
				((BouncerEnemy) _enemy).IsBounceOffGround = false;
				// Plans the next bounce from the landing spot, which keeps the enemy bouncing
				// across the wave.
				Bounce();
			}
		}
	}

	private void Bounce()
	{
		_currentBounceTime = 0;
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.BOUNCE);

		_bouncePath.Clear();
		_bouncePath.Add(_enemy.CachedTransform.position);

		// The offset is fixed per orientation: TOP drops 2 units, LEFT moves 4 right, and RIGHT
		// moves 4 left. For example, an enemy at (1, 5, 0) on a TOP wave lands at (1, 3, 0).
		Vector3 landPosition = Vector3.zero;
		switch (_waveOrientation)
		{
			case EWAVE_ORIENTATION.TOP:
				landPosition = _enemy.CachedTransform.position - new Vector3(0, 2, 0);
				break;
			case EWAVE_ORIENTATION.LEFT:
				landPosition = _enemy.CachedTransform.position + new Vector3(4, 0, 0);
				break;
			case EWAVE_ORIENTATION.RIGHT:
				landPosition = _enemy.CachedTransform.position - new Vector3(4, 0, 0);
				break;
		}
		// If the enemy lands on the hero area, don't bounce off and enter the TargetHeroBehavior
		if (_enemy.BehaviorsData.Behaviors.ContainsKey(EENEMY_BEHAVIOR.TARGET_HERO) && 
			((TargetHeroBehavior)_enemy.BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO]).LandAttackHeroArea(landPosition))
			return;

		// Reached only when the landing spot is not in the hero area. Otherwise the path keeps
		// just its start point and _landPosition keeps its previous value.
		_bouncePath.Add(landPosition);

		_landPosition = landPosition;

		// Walk data gets the jump's direction vector, for example (0, -2, 0) on a TOP wave,
		// together with the run speed.
		_enemy.BehaviorsData.SetWalkData(_landPosition - _enemy.CachedTransform.position, _enemy.BehaviorsData.RunSpeed);
	}
}

/*
 * Area power-up that hits every on-field enemy within an evolution-scaled radius of the touch
 * point, except the enemy tapped directly, then reports the eliminated enemy types to the game
 * manager. The radius is looked up in a fixed table keyed by the current evolution.
 */
using UnityEngine;
using System.Collections.Generic;

public class Smash : Mystic
{
	readonly Dictionary<EMYSTIC_EVOLUTION, float> _EVOLUTION_RADIUS = new Dictionary<EMYSTIC_EVOLUTION, float>()
	{
		{ EMYSTIC_EVOLUTION.FIRST, 1 },
		{ EMYSTIC_EVOLUTION.SECOND, 2 },
		{ EMYSTIC_EVOLUTION.THIRD, 3 }
	};

    public Smash() : base(EMYSTIC_TYPE.SMASH)
    { }

    public Smash(string data) : base(data)
    { }

	public override bool Use(Enemy hitEnemy)
	{
		// Level zero means the power-up is not owned, so nothing is hit and the caller gets false.
		if (MysticLevel == 0)
			return false;

		bool result = false;
		// Stays true unless at least one enemy is currently on the field, in which case the tap is
		// not treated as a background hit; with no enemies Use returns false and the caller takes the hit.
		bool hitBackground = true;

		Vector3 touchPosition = SystemManager.Instance.mainCamera.ScreenCamera.ScreenToWorldPoint(GameManager.Instance.BackgroundItem.Touch.position);

		int count = GameManager.Instance.ActiveEnemies.Count;

		if (count == 0)
			hitBackground = false;
		else
		{
			// The loop walks this snapshot of the active enemies, not the live collection.
			Enemy[] actives = new Enemy[count];
			List<EENEMY_TYPE> eliminated = new List<EENEMY_TYPE>();

			GameManager.Instance.ActiveEnemies.CopyTo(actives);

			for (int i = 0; i < actives.Length; i++)
			{
				Enemy enemy = actives[i];

				if (enemy.HasEnteredField && !enemy.HasLeftField)
					hitBackground = false;

				if (hitEnemy != null && enemy.GetInstanceID() == hitEnemy.GetInstanceID())
					continue;

				// Example: at SECOND evolution the radius is 2 world units, so an enemy 2.5 units
				// from the touch is skipped.
				if (Vector2.Distance(enemy.CachedTransform.position, touchPosition) > _EVOLUTION_RADIUS[CurrentEvolution])
					continue;

				if (!enemy.HasEnteredField || enemy.HasLeftField)
					continue;

				enemy.Hit(false);
				eliminated.Add(enemy.EnemyType);
			}

			// Any non-empty enemy set counts as a successful use, even when no enemy was in range.
			result = true;

			GameManager.Instance.SmasherSmashed(eliminated.ToArray());
		}

		if (hitBackground)
			GameManager.Instance.HitBackground();

		return result;
	}
}

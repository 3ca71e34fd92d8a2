/*
 * A drop splashed around the hero when he smashes off the enemies that caught him: it plays its
 * clip in the colour of the smashed enemy, then goes back to PoolManager's pool.
 */
using UnityEngine;

public class EnemyDrop : MonoBehaviour
{
	private const string _DROP_ANIMATION = "Drop";

	private tk2dSpriteAnimator _animator;
	private tk2dSprite _sprite;

	private void Awake()
	{
		_animator = GetComponent<tk2dSpriteAnimator>();
		_sprite = GetComponent<tk2dSprite>();
	}

	public static EnemyDrop GetNewInstance()
	{
		EnemyDrop drop = (EnemyDrop)Instantiate(GameManager.Instance.GameAssets.enemyDrop);
		drop.transform.localScale = Vector3.one;
		return drop;
	}

	public void PlayAnimation(EENEMY_TYPE enemyType)
	{
		_sprite.color = NormalEnemy.ENEMY_RGB_COLORS[enemyType];
		_animator.AnimationCompleted = (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) => {
			PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY_DROP, this);
		};
		_animator.PlayFromFrame(_DROP_ANIMATION, 0);
	}
}

/*
 * NormalEnemy is the base class for normal enemies. A smash pauses tweens, plays the smash clip
 * and sound, lays out eye sprites, and reports to EnemyManager. Eyes are placed from a layout
 * table row chosen by the eye count. The grow clip raises EventGrowCompleted when it finishes. The
 * spinning eye stars pause and resume with level and arena play states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NormalEnemy : Enemy
{
	//------------------------------------------ Constants	-----------------------------------------------
	
	public static readonly Dictionary<EENEMY_TYPE, Color> ENEMY_RGB_COLORS = new Dictionary<EENEMY_TYPE, Color> {
		{ EENEMY_TYPE.PURPLE, new Color(201.0f / 255.0f, 153.0f / 255.0f, 211.0f / 255.0f) },
		{ EENEMY_TYPE.BOUNCINI, new Color(201.0f / 255.0f, 153.0f / 255.0f, 211.0f / 255.0f) },
		{ EENEMY_TYPE.GOLDEN_BOUNCINI, new Color(255.0f / 255.0f, 220.0f / 255.0f, 38.0f / 255.0f) },
		{ EENEMY_TYPE.BLUE, new Color(132.0f / 255.0f, 197.0f / 255.0f, 239.0f / 255.0f) },
		{ EENEMY_TYPE.GREEN, new Color(119.0f / 255.0f, 225.0f / 255.0f, 150.0f / 255.0f) },
		{ EENEMY_TYPE.RED, new Color(224.0f / 255.0f, 133.0f / 255.0f, 132.0f / 255.0f) },
		{ EENEMY_TYPE.BLARGH, new Color(127.0f / 255.0f, 0 / 255.0f, 74.0f / 255.0f) },
		{ EENEMY_TYPE.BLERGH, new Color(84.0f / 255.0f, 84.0f / 255.0f, 84.0f / 255.0f) },
		{ EENEMY_TYPE.BLIRGH, new Color(127.0f / 255.0f, 0 / 255.0f, 74.0f / 255.0f) },
		{ EENEMY_TYPE.WORMINI, new Color(127.0f / 255.0f, 0 / 255.0f, 74.0f / 255.0f) }
	};
	
	//------------------------------------------ Fields 		-----------------------------------------------
	
	public event Action EventGrowCompleted;
	
	//------------------------------------------ Methods 		-----------------------------------------------
	
	#region MonoBehaviour
	protected void Awake()
	{
		base.Awake();
		IsNormalEnemy = true;
	}
	#endregion
	#region Public
	public override void Smash()
	{
		//Display particles at the enemies location
		base.Smash();
		// Play smash!
		PlayAnimation(EENEMY_ANIMATIONS.SMASH);
		// Order: smash clip, then sound, then eyes, then the EnemyManager notice.
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_SMASH, ESOUND_TYPE.FX);

		CaptureEyes();
		ShowEyes();
		EnemyManager.Instance.PlayerSmashed( this );
	}

	public override void Hit(bool fingerHit)
	{
		// Templates ignore hits; only clones record the finger flag and switch to SMASHED.
		if (!IsClone) return;
		_fingerHit = fingerHit;
		ChangeState(EENEMY_STATE.SMASHED);
	}

	public override void ShowEyes()
	{
		List< GameObject > insideEyes = new List< GameObject >();
		List< GameObject > insideEyeShadows = new List< GameObject >();
		// Eyes come only from the first smashed entry; with none, or no eyes, nothing is shown.
		if (SmashedList.Count > 0) {
			insideEyes.AddRange( SmashedList[0].InsideEyes );
			insideEyeShadows.AddRange( SmashedList[0].InsideEyeShadows );
		}
		int remainingLives = insideEyes.Count;
		if (remainingLives <= 0) return;
		for (int i = 0; i < remainingLives; ++i) {
			// The eye count picks the layout row. For example, 2 eyes use row 1, columns 0 and 1.
			// Each eye is pushed 2 units along negative z, and its shadow is offset from it. The
			// shadow list must be at least as long as the eye list.
			insideEyes[ i ].transform.position = CachedTransform.position + GameManager.Instance.GameAssets.EyesData[ remainingLives - 1 , i ].position - new Vector3( 0.0f, 0.0f, 2.0f );
			insideEyes[ i ].transform.rotation = GameManager.Instance.GameAssets.EyesData[ remainingLives - 1 , i ].rotation;
			insideEyes[ i ].transform.localScale = Vector3.one;
			insideEyeShadows[ i ].transform.position = insideEyes[ i ].transform.position + GameAssets.EYE_SHADOW_DISPLACMENT;
			insideEyeShadows[ i ].transform.localScale = GameAssets.EYE_SHADOW_SIZE;
		}
		// Both stars share one position and scale, taken from the entry for the eye count.
		eyeStar1.transform.position = CachedTransform.position + GameManager.Instance.GameAssets.eyeStars[ remainingLives - 1 ].position;
		eyeStar1.transform.localScale = GameManager.Instance.GameAssets.eyeStars[ remainingLives - 1 ].localScale;
		eyeStar2.transform.position = CachedTransform.position + GameManager.Instance.GameAssets.eyeStars[ remainingLives - 1 ].position;
		eyeStar2.transform.localScale = GameManager.Instance.GameAssets.eyeStars[ remainingLives - 1 ].localScale;
		eyeStars.gameObject.SetActive(true);
		// Each star makes one full turn every 1.5 seconds, looping, and the two spin in opposite
		// directions.
		iTween.RotateBy(eyeStar1, iTween.Hash("z", 1.0f, "time", 1.5f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
		iTween.RotateBy(eyeStar2, iTween.Hash("z", -1.0f, "time", 1.5f, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));
	}

	public override void PlayAnimation(EENEMY_ANIMATIONS animation)
	{
		// Clear the callback everytime we play an animation
		_animator.AnimationCompleted = null;
		switch (animation) {
		case EENEMY_ANIMATIONS.GROW:
			GrowAnimation();
			break;
		case EENEMY_ANIMATIONS.SMASH:
			SmashAnimation();
			break;
		default:
			base.PlayAnimation(animation);
			break;
		}
	}
	#endregion
	#region Private
	private void GrowAnimation()
	{
		// Without a registered GROW behavior, no clip plays and EventGrowCompleted never fires.
		if ( !BehaviorsData.Behaviors.ContainsKey( EENEMY_BEHAVIOR.GROW ) ) return;
		shadow.SetActive(true);
		_animator.Play(_GROW_ANIMATION);
		// PlayAnimation clears this handler, so starting another clip before the grow clip
		// finishes drops the event.
		_animator.AnimationCompleted = (tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip) =>{
			if (EventGrowCompleted != null) EventGrowCompleted();
		};
	}

	private void SmashAnimation() {
		// Pause all Tweens movements
		iTween.Pause(gameObject);
		SetWalkingSound(false);
		_animator.Play(_SMASH_ANIMATION);
		CurrentAnimation = _SMASH_ANIMATION;
		// Just disable the shadow without using the int
		shadow.SetActive(false);
	}
	
	protected override void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
	{
		// Stars resume on entering PLAYING and pause on leaving it. Changes between two
		// non-playing states do nothing.
		if (newState == ELEVEL_STATE.PLAYING) {
			iTween.Resume(eyeStar1);
			iTween.Resume(eyeStar2);
		} else if (previousState == ELEVEL_STATE.PLAYING) {
			iTween.Pause(eyeStar1);
			iTween.Pause(eyeStar2);
		}
		base.LevelStateChanged(previousState, newState);
	}
	protected override void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		// The same rule as the level handler, applied to the arena states.
		if (newState == EARENA_STATE.PLAYING) {
			iTween.Resume(eyeStar1);
			iTween.Resume(eyeStar2);
		} else if (previousState == EARENA_STATE.PLAYING) {
			iTween.Pause(eyeStar1);
			iTween.Pause(eyeStar2);
		}
		base.ArenaStateChanged(previousState, newState);
	}
	#endregion
}

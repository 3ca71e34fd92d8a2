/*
 * Shows a mission goal card where a finger sprite strikes an enemy sprite, swaps both to their
 * smash frames and pops a score label, repeating forever. SetMission is the only entry point. It
 * starts MissionCoroutine, which picks the enemy's normal and smash sprite names, sets the score
 * text, waits the given delay and then loops a strike and a lift of the finger. The coroutine runs
 * until Unity stops it, for example when this object is deactivated or destroyed, so calling
 * SetMission again starts a second loop beside the first.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MissionGoalUI : MonoBehaviour {
	// Properties
	public tk2dSprite missionSprite;
	public tk2dSprite finger;
	public Transform score;

	// Privates
	private readonly Dictionary<EENEMY_MISSION_TYPE, string> _ENEMY_SPRITES_UP = new Dictionary<EENEMY_MISSION_TYPE, string> {
		{ EENEMY_MISSION_TYPE.PURPLE, "goal_blarghini1" },
		{ EENEMY_MISSION_TYPE.BLUE, "goal_blarghini2" },
		{ EENEMY_MISSION_TYPE.GREEN, "goal_blarghini3" },
		{ EENEMY_MISSION_TYPE.RED, "goal_blarghini4" },
		{ EENEMY_MISSION_TYPE.BOUNCINI, "goal_blarghini1" },
	};

	/// <summary>
	/// Smash frames, keyed the same way as _ENEMY_SPRITES_UP; BOUNCINI reuses the PURPLE art in
	/// both tables.
	/// </summary>
	private readonly Dictionary<EENEMY_MISSION_TYPE, string> _ENEMY_SPRITES_DOWN = new Dictionary<EENEMY_MISSION_TYPE, string> {
		{ EENEMY_MISSION_TYPE.PURPLE, "goal_blarghini1_smash" },
		{ EENEMY_MISSION_TYPE.BLUE, "goal_blarghini2_smash" },
		{ EENEMY_MISSION_TYPE.GREEN, "goal_blarghini3_smash" },
		{ EENEMY_MISSION_TYPE.RED, "goal_blarghini4_smash" },
		{ EENEMY_MISSION_TYPE.BOUNCINI, "goal_blarghini1_smash" },
	};

	// INTERFACE ---------------------------------------
	public void SetMission(float delay, EMISSION_TYPE missionType, EENEMY_MISSION_TYPE enemyType) {
		StartCoroutine(MissionCoroutine(delay, missionType, enemyType));
	}

	// PRIVATE -----------------------------------------
	#region Mission Coroutine
	IEnumerator MissionCoroutine(float delay, EMISSION_TYPE missionType, EENEMY_MISSION_TYPE enemyType) {
		// Enemy types missing from a table fall back to the PURPLE entry, so these lookups do not
		// throw for an unlisted type.
		string spriteUp = !_ENEMY_SPRITES_UP.ContainsKey(enemyType) ? _ENEMY_SPRITES_UP[EENEMY_MISSION_TYPE.PURPLE] : _ENEMY_SPRITES_UP[enemyType];
		string spriteDown = !_ENEMY_SPRITES_DOWN.ContainsKey(enemyType) ? _ENEMY_SPRITES_DOWN[EENEMY_MISSION_TYPE.PURPLE] : _ENEMY_SPRITES_DOWN[enemyType];
		// All three listed mission types show the same normal sprite; any other mission type
		// leaves missionSprite as it was.
		switch (missionType) {
		case EMISSION_TYPE.SCORE:
			missionSprite.SetSprite(spriteUp);
			break;
			
		case EMISSION_TYPE.KILL:
			missionSprite.SetSprite(spriteUp);
			break;
			
		case EMISSION_TYPE.SURVIVE_TIME:
			missionSprite.SetSprite(spriteUp);
			break;
		}

		// The label shows the enemy enum's underlying value plus one, e.g. an underlying value of
		// 2 yields "+3".
		score.GetComponent<tk2dTextMesh>().text = "+" + ((int)enemyType + 1);
		finger.SetSprite("goal_finger");
		yield return new WaitForSeconds(delay);

		float totalTime = 0.3f;
		float fingerGap = 0.6f;
		float smashGap1 = 0.2f;
		float smashGap2 = 0.9f;
		// Each cycle is a 0.3 s strike, a 0.1 s pause, a 0.3 s lift and a 0.6 s pause, so about
		// 1.3 s plus per-frame overshoot.
		while (true) {
			// Animation UP
			float time = 0.0f;
			Vector3 startPos = finger.transform.localPosition; 
			Vector3 goalPos = finger.transform.localPosition;
			Vector3 pos = finger.transform.localPosition;
			Vector3 startScale = Vector3.one;
			Vector3 goalScale = new Vector3(1.15f, 0.7f, 1.0f);
			Vector3 scale = startScale;
			// Despite the UP label, this phase moves the finger from y 2.0 down to 0.7, keeping x
			// and z from its current position.
			startPos.y = 2.0f;
			goalPos.y = 0.7f;
			while (time < totalTime) {
				yield return null;
				time += Time.deltaTime;
				// time can pass totalTime on the last frame, so percent may end slightly above 1.
				float percent = time / totalTime;

				// Finger
				pos.y = SystemManager.Linear(startPos.y, goalPos.y, percent);
				finger.transform.localPosition = pos;

				// Score
				var scorePos = score.localPosition;
				// The label rises 5 units per second of frame time and is snapped back to y 0.5 at
				// the moment of the hit.
				scorePos.y += Time.deltaTime * 5.0f;

				// Hand animation
				if (percent > fingerGap && !finger.CurrentSprite.name.Equals("goal_finger_smash")) {
					finger.SetSprite("goal_finger_smash");

					// Score animation
					scorePos.y = 0.5f;
					score.gameObject.SetActive(GetComponent<AnimatedUI>().CurrentAnimation == AnimatedUI.EANIMATION_TYPE.NONE);
				}
				score.localPosition = scorePos;

				// Mission Emote animation
				if (percent > smashGap1 && percent < smashGap2) {
					// The 0.2–0.9 window is remapped to 0–1, e.g. percent 0.55 gives 0.35 / 0.7 =
					// 0.5, squashing the enemy halfway toward 1.15 × 0.7.
					scale.x = SystemManager.Linear(startScale.x, goalScale.x, (percent - smashGap1) / (smashGap2 - smashGap1));
					scale.y = SystemManager.Linear(startScale.y, goalScale.y, (percent - smashGap1) / (smashGap2 - smashGap1));
					missionSprite.transform.localScale = scale;
				}
				else if (percent > smashGap2 && !missionSprite.CurrentSprite.name.Equals(spriteDown)) {
					missionSprite.transform.localScale = Vector3.one;
					missionSprite.SetSprite(spriteDown);
				}
			}
			yield return new WaitForSeconds(0.1f);

			// Animation down
			time = 0;
			startPos = finger.transform.localPosition;
			goalPos = finger.transform.localPosition;
			pos = finger.transform.localPosition;
			startScale = new Vector3(1.0f, 0.7f, 1.0f);
			goalScale = Vector3.one;
			scale = startScale;
			// Lift phase: the finger returns from y 0.7 to 2.0 with its normal sprite.
			startPos.y = 0.7f;
			goalPos.y = 2.0f;
			finger.SetSprite("goal_finger");
			while (time < totalTime) {
				yield return null;
				time += Time.deltaTime;
				float percent = time / totalTime;

				// Finger
				pos.y = SystemManager.Linear(startPos.y, goalPos.y, percent);
				finger.transform.localPosition = pos;
				
				// Mission Emote animation
				if (percent > 1 - smashGap2 && percent < 1 - smashGap1) {
					scale.x = SystemManager.Linear(startScale.x, goalScale.x, percent / (1 - smashGap1));
					scale.y = SystemManager.Linear(startScale.y, goalScale.y, percent / (1 - smashGap1));
					missionSprite.transform.localScale = scale;

					if (!missionSprite.CurrentSprite.name.Equals(spriteUp)) {
						missionSprite.SetSprite(spriteUp);
					}
				}
				else {
					scale = Vector3.one;
					missionSprite.transform.localScale = scale;
				}
			}
			yield return new WaitForSeconds(0.6f);
		}
	}
	#endregion
}

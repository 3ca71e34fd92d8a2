/*
 * A point of a wave's path (a child of the Wave). Besides its position it says what the wave's
 * elements do on reaching it: each do* switch, for the element ids listed with it, gives a behaviour
 * (stop, change speed, splash the screen, turn invisible, bounce, attack the hero, leave the path).
 * EnemyBehaviorsStack and AnimalBehaviorsStack list those behaviours in the order they are tried.
 */
using System.Collections.Generic;
using UnityEngine;

public class Waypoint : MonoBehaviour
{
	public Wave wave;

	public bool doStop;
	public List<int> stopElementIds;
	public float minStopDuration;
	public float maxStopDuration;

	public bool updateSpeed;
	public List<int> updateSpeedElementIds;
	public int chanceSpeed;
	public float minSpeed;
	public float maxSpeed;

	public bool doSplashScreen;
	public List<int> splashScreenElementIds;
	public int chanceSplashScreen;
	public float checkSplashScreenInterval;
	public float minSplashScreenTime;
	public float maxSplashScreenTime;

	public bool doInvisibility;
	public List<int> invisibilityElementIds;
	public int chanceInvisibility;
	public float checkInvisibilityInterval;
	public int invisibilityNTimes;
	public float minInvisibilityDuration;
	public float maxInvisibilityDuration;

	public bool doBouncePath;
	public List<int> doBouncePathElementIds;

	public bool doAttackHero;
	public List<int> doAttackHeroElementIds;

	public bool doLeavePath;
	public List<int> leavePathElementIds;
	public ELEAVE_PATH leaveDirection;
	public Vector3 leaveNewDirection;
	public int chanceDownDirection;
	public int chanceKeepDirection;
	public int chanceNewDirection;

	// Elements that loop between the wave's loop waypoints (WavePath.LoopFromWp/LoopToWp).
	public List<int> loopWaypointsElementIds;

	public Vector3 Position { get { return transform.position; } }

	public List<EENEMY_BEHAVIOR> EnemyBehaviorsStack { get; private set; }

	public List<EANIMAL_BEHAVIOR> AnimalBehaviorsStack { get; private set; }

	// Per element id, the part of a stop here that an earlier enemy on the same path already waited.
	public List<float> EnemyIdStopTimeDone { get; set; }

	private void Awake()
	{
		EnemyBehaviorsStack = new List<EENEMY_BEHAVIOR>();
		AnimalBehaviorsStack = new List<EANIMAL_BEHAVIOR>();

		if (doStop)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.STOP);
			AnimalBehaviorsStack.Add(EANIMAL_BEHAVIOR.STOP);
		}
		if (updateSpeed)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.UPDATE_SPEED);
			AnimalBehaviorsStack.Add(EANIMAL_BEHAVIOR.UPDATE_SPEED);
		}
		if (doSplashScreen)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.SPLASH_SCREEN);
		}
		if (doInvisibility)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.INVISIBILITY);
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.INVISIBILITY_PATH);
		}
		if (doBouncePath)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.BOUNCE_PATH);
		}
		if (doAttackHero)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.BOUNCE_ATTACK_HERO);
		}
		if (doLeavePath)
		{
			EnemyBehaviorsStack.Add(EENEMY_BEHAVIOR.LEAVE_PATH);
			AnimalBehaviorsStack.Add(EANIMAL_BEHAVIOR.LEAVE_PATH);
		}
	}
}

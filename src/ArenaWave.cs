/*
 * Gathers the Wave components under each difficulty group at startup and decides whether a group
 * can be used again. A group is reusable only when every wave in it has spawned all its elements
 * and has none active. A yes answer also resets those waves and clears the group's pending flag.
 * CannotReuseWave sets that flag, and ResetData clears all five.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class ArenaWave : MonoBehaviour
{
	public GameObject easy;
	public GameObject medium;
	public GameObject hard;
	public GameObject random;
	public GameObject goldenBouncini;

	public bool drawEasyWaves;
	public bool drawMediumWaves;
	public bool drawHardWaves;
	public bool drawRandomWaves;
	public bool drawGoldenBounciniWaves;
	public bool populateSplatsPool;

	public List<Wave> easyWavesDraw;
	public List<Wave> mediumWavesDraw;
	public List<Wave> hardWavesDraw;
	public List<Wave> randomWavesDraw;
	public List<Wave> goldenBounciniWavesDraw;

	private List<Wave> _easyWaves;
	private List<Wave> _mediumWaves;
	private List<Wave> _hardWaves;
	private List<Wave> _randomWaves;
	private List<Wave> _goldenBounciniWaves;
	/// <summary>
	/// Every wave type gets a key in Awake, so indexing by any EARENA_WAVE_TYPE always finds one.
	/// </summary>
	private Dictionary<EARENA_WAVE_TYPE, bool> _isDeactivationPending;
	
	public float Speed { get; set; }
	
	private void Awake()
	{
		// If a group object is left unassigned, its list stays unset.
		if (easy != null)
		{
			_easyWaves = new List<Wave>(easy.GetComponentsInChildren<Wave>());
		}
		
		if (medium != null)
		{
			_mediumWaves = new List<Wave>(medium.GetComponentsInChildren<Wave>());
		}
		
		if (hard != null)
		{
			_hardWaves = new List<Wave>(hard.GetComponentsInChildren<Wave>());
		}
		
		if (random != null)
		{
			_randomWaves = new List<Wave>(random.GetComponentsInChildren<Wave>());
		}
		
		if (goldenBouncini != null)
		{
			_goldenBounciniWaves = new List<Wave>(goldenBouncini.GetComponentsInChildren<Wave>());
		}
		
		_isDeactivationPending = new Dictionary<EARENA_WAVE_TYPE, bool>()
		{
			{ EARENA_WAVE_TYPE.EASY, false },
			{ EARENA_WAVE_TYPE.MEDIUM, false },
			{ EARENA_WAVE_TYPE.HARD, false },
			{ EARENA_WAVE_TYPE.RANDOM, false },
			{ EARENA_WAVE_TYPE.GOLDEN_BOUNCINI, false },
		};
	}

	public void ResetData()
	{
		_isDeactivationPending[EARENA_WAVE_TYPE.EASY] = false;
		_isDeactivationPending[EARENA_WAVE_TYPE.MEDIUM] = false;
		_isDeactivationPending[EARENA_WAVE_TYPE.HARD] = false;
		_isDeactivationPending[EARENA_WAVE_TYPE.RANDOM] = false;
		_isDeactivationPending[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI] = false;
	}
	
	public void CannotReuseWave(EARENA_WAVE_TYPE waveType)
	{
		_isDeactivationPending[waveType] = true;
	}

	/// <summary>
	/// Calling this changes state: a true result also resets every wave in the group. For example,
	/// a wave with numberElements 5, SpawnedElements 5 and no ActiveElements passes, but
	/// SpawnedElements 3 makes the whole group false. A group with no waves returns true.
	/// </summary>
	public bool CanReuseWave(EARENA_WAVE_TYPE waveType)
	{
		var waves = new List<Wave>();
		var flag = true;
		
		switch (waveType)
		{
			case EARENA_WAVE_TYPE.EASY:
				waves = _easyWaves;
				break;
			case EARENA_WAVE_TYPE.MEDIUM:
				waves = _mediumWaves;
				break;
			case EARENA_WAVE_TYPE.HARD:
				waves = _hardWaves;
				break;
			case EARENA_WAVE_TYPE.RANDOM:
				waves = _randomWaves;
				break;
			case EARENA_WAVE_TYPE.GOLDEN_BOUNCINI:
				waves = _goldenBounciniWaves;
				break;
		}
		
		if (waves == null)
		{
			waves = new List<Wave>();
		}

		for (int i = 0; i < waves.Count; i++)
		{
			// One unfinished wave is enough to refuse, so the loop stops at the first one it
			// finds.
			if (waves[i].ActiveElements.Count > 0 || waves[i].SpawnedElements < waves[i].numberElements)
			{
				flag = false;
				break;
			}
		}
		
		if (flag == true)
		{
			_isDeactivationPending[waveType] = false;
			
			// Waves are reset only after all of them passed, so a group is never left half reset.
			for (int j = 0; j < waves.Count; j++)
			{
				waves[j].ResetData();
			}
		}

		return flag;
	}
}

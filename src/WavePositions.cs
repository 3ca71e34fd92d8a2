/*
 * The spawn points of one formation of random waves (GameAssets.enemyWaveSpawns), as they stand for
 * a wave that comes in from the top.
 */
using UnityEngine;

[System.Serializable]
public class WavePositions
{
	public EWAVE_FORMATION_TYPE formationType;
	public Transform[] spawnPoints;
}

/*
 * What AnimalManager.SpawnAnimal needs to bring one animal onto the field: its kind, wave and path,
 * where it appears and how it starts walking.
 */
using UnityEngine;

public class AnimalSpawn
{
	public EANIMAL_TYPE AnimalType { get; set; }
	public EANIMAL_COLOR AnimalColor { get; set; }
	public Wave Wave { get; set; }
	public Wave AnimalWave { get; set; }
	public WavePath WavePath { get; set; }
	public EANIMAL_BEHAVIOR StartBehavior { get; set; }
	public Vector3 SpawnPosition { get; set; }
	public Vector3 StartPosition { get; set; }
	public float StartDelay { get; set; }
	public Vector2 RunDirection { get; set; }
	public float RunSpeed { get; set; }
	public bool IgnoreExitCollider { get; set; }
}

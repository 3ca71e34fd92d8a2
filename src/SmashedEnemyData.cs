/*
 * Plain data holder for one smashed enemy: its successor, eye position, eye and shadow objects,
 * type, kill flag and multiplier; it has no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmashedEnemyData
{
	/// <summary>
	/// Both lists start empty rather than null.
	/// </summary>
	public SmashedEnemyData() {
		InsideEyes = new List<GameObject>();
		InsideEyeShadows = new List<GameObject>();
	}

    public Enemy Enemy { get; set; }
    public Enemy NextEnemy { get; set; }
    public Vector3 EyePosition { get; set; }
    public List<GameObject> InsideEyes { get; set; }
    public List<GameObject> InsideEyeShadows { get; set; }
    public EENEMY_TYPE SmashedEnemy { get; set; }
    public bool KillEnemy { get; set; }
    public int SmashedMultiplier { get; set; }
}

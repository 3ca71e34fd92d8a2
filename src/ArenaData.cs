/*
 * Holds lists of arena names, enemy wave names and animal wave names as a Unity asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class ArenaData : ScriptableObject
{
    [SerializeField] public List<string> arenas;
    [SerializeField] public List<string> enemyWaves;
    [SerializeField] public List<string> animalWaves;
}

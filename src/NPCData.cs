/*
 * Serializable containers for opponent data. Each opponent has a display name, a score, a sprite
 * name and a hero. Level and arena entries hold arrays of opponents, and map entries tie a sprite
 * to a level. A ScriptableObject asset bundles all three collections and adds a static lookup from
 * full names to short keys.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NPCData
{
	[SerializeField]
	public string name;

	[SerializeField]
	public int score;

	[SerializeField]
	public string spriteName;

	[SerializeField]
	public EHERO_TYPE hero;
}

[System.Serializable]
public class NPCLevelData
{
	[SerializeField]
	public NPCData[] npcData;
}

[System.Serializable]
public class NPCArenaData
{
	[SerializeField]
	public NPCData[] npcData;
}

[System.Serializable]
public class NPCMapData
{
	[SerializeField]
	public string spriteName;

	[SerializeField]
	public int level;
}

[System.Serializable]
public class NPCsData : ScriptableObject
{
	/// <summary>
	/// Maps each opponent's full display name to a short lowercase key. Keys must be unique,
	/// because a duplicate entry in this initializer throws when the type is first used.
	/// </summary>
	public static readonly Dictionary<string, string> NPC_LIST = new Dictionary<string, string>()
	{
		{ "Rui Barros", "rui" },
		{ "Tiago Moura", "moura" },
		{ "Hugo Pinto", "pinto" },
		{ "Carlos Reis", "carlos" },
		{ "Mario Vidal", "mario" },
		{ "Paulo Teixeira", "paulo" },
		{ "Rafael Nogueira", "nogueira" },
		{ "Luis Amaral", "luis" },
		{ "Ivan Petrov", "ivan" },
		{ "Sergio Lopes", "sergio" },
		{ "Diogo Matos", "diogo" },
		{ "Marta Sousa", "marta" }
	};

	[SerializeField]
	public NPCLevelData[] npcsLevelData;

	[SerializeField]
	public NPCMapData[] npcsMapData;

	[SerializeField]
	public NPCArenaData[] npcsArenaData;
}

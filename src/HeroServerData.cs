/// <summary>
/// Holds a hero's ID, owning player, type and level, either given directly or copied from a BHero
/// whose integer type is cast to EHERO_TYPE.
/// </summary>
public class HeroServerData {

	#region API	

	public string	HeroID { get; private set; }
	public string	PlayerID { get; private set; }
	public EHERO_TYPE	Type { get; private set; }
	public int		Level { get; private set; }

	#endregion API

	public HeroServerData(string id, string playerID, EHERO_TYPE type, int level) {
		HeroID = id;
		PlayerID = playerID;
		Type = type;
		Level = level;
	}

	public HeroServerData(BHero hero) {
		HeroID = hero.heroID;
		PlayerID = hero.playerID;
		Type = (EHERO_TYPE)hero.type;
		Level = hero.level;
	}
}

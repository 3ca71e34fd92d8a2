/// <summary>
/// Holds one leaderboard row: a player's ID, name, score, hero and rank, plus a flag for non-player
/// entries. Rank and IsNPC stay settable after construction. The BGameEventScore constructor
/// defaults rank to -1 and always marks the entry as a real player.
/// </summary>
public class GameEventScore {

	public GameEventScore(string playerID, string name, int score, int rank, EHERO_TYPE hero, bool isNPC = false) {
		PlayerID	= playerID;
		Name		= name;
		Score		= score;
		Rank		= rank;
		Hero		= hero;
		IsNPC		= isNPC;
	}
	
	public GameEventScore(BGameEventScore gameEventScore, int rank = -1) {
		PlayerID			= gameEventScore.playerID;
		Name				= gameEventScore.name;
		Score				= gameEventScore.score;
		Hero				= gameEventScore.hero;
		Rank				= rank;
		IsNPC				= false;
	}

	#region API
	
	public string 		PlayerID { get; private set; }
	public string		Name { get; private set; }
	public int			Score { get; private set; }
	public int			Rank { get; set; }
	public EHERO_TYPE	Hero { get; private set; }
	public bool			IsNPC { get; set; }

	#endregion API
}

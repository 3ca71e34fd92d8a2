/*
 * A player's profile with all of their level scores, as sent by a profile sync or a leaderboard save.
 */
using System.Collections.Generic;

public class BScores : BDictionary {

	public BScores() {

	}

	public BPlayerProfile player {
		get { return Get<BPlayerProfile>("player"); }
		set { SetProperty("player", value); }
	}

	public List<BPlayerScore> scores {
		get { return GetList<BPlayerScore>("scores"); }
		set { SetProperty("scores", value); }
	}

	public int scores_version {
		get { return GetInt("scores_version"); }
		set { SetProperty("scores_version", value); }
	}
}

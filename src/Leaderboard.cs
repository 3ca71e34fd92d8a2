/*
 * Keeps an ID plus two string-keyed maps, one of scores and one of heroes; both start empty and
 * can be replaced.
 */
using System.Collections.Generic;

public class Leaderboard {

	#region API

	public string						LeaderboardID { get; private set; }
	public Dictionary<string, int>		Scores { get; set; }
	public Dictionary<string, EHERO_TYPE>		Heroes { get; set; }
	#endregion API
	
	public Leaderboard(string id) {
		LeaderboardID = id;
		Scores = new Dictionary<string, int>();
		Heroes = new Dictionary<string, EHERO_TYPE>();
	}
}

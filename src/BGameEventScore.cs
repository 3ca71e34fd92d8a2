/*
 * A player's best score in an arena event, with the hero used.
 */
using System.Collections;

public class BGameEventScore {

	public int eventID;
	public string playerID;
	public string name;
	public int score;
	public EHERO_TYPE hero;

	public BGameEventScore() {

	}

	public BGameEventScore(IDictionary data) {
		BDictionary values = new BDictionary(data);
		eventID = values.GetInt("eventID");
		playerID = values.GetString("playerID");
		name = values.GetString("name");
		score = values.GetInt("score");
		hero = values.Get<EHERO_TYPE>("hero");
	}
}

/*
 * A game variable set on the server (e.g. the minimum version per store, "ShutDown").
 */
using System.Collections.Generic;

public class GameVar {

	public string name;
	public string value;

	public GameVar() {

	}

	public GameVar(Dictionary<string, object> data) {
		BDictionary values = new BDictionary(data);
		name = values.GetString("name");
		value = values.GetString("value");
	}
}

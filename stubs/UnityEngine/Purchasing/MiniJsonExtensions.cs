// Stand-in for Unity IAP's MiniJsonExtensions (UnityEngine.Purchasing): JSON text to a dictionary, with
// the same shapes as Facebook.MiniJSON (objects: Dictionary<string, object>, arrays: List<object>,
// integers: long, other numbers: double); null when the text is not a JSON object.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public static class MiniJsonExtensions
	{
		public static Dictionary<string, object> HashtableFromJson(string json)
		{
			return Facebook.MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		}
	}
}

// Stand-in for Unity Analytics (UnityEngine.Analytics): nothing is sent anywhere; every call is logged
// and recorded in Analytics.Recorded (host side, read by tests and the player; emptied by
// EngineHost.Reset()) and answers Ok.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		// Host side: the events in the order they were sent (name, data); Transaction is recorded as "Transaction".
		internal static readonly List<KeyValuePair<string, IDictionary<string, object>>> Recorded = new List<KeyValuePair<string, IDictionary<string, object>>>();
		internal static string UserId { get; private set; }

		static Analytics()
		{
			EngineHost.ResetHooks.Add(() => { Recorded.Clear(); UserId = null; });
		}

		public static AnalyticsResult SetUserId(string userId)
		{
			UserId = userId;
			Debug.Log("[Unity Analytics] user id " + userId);
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			return Record(customEventName, new Dictionary<string, object>(eventData ?? new Dictionary<string, object>()));
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			return Record("Transaction", new Dictionary<string, object> {
				{ "productId", productId }, { "amount", amount }, { "currency", currency },
				{ "receipt", receiptPurchaseData }, { "signature", signature } });
		}

		static AnalyticsResult Record(string name, Dictionary<string, object> data)
		{
			Recorded.Add(new KeyValuePair<string, IDictionary<string, object>>(name, data));
			var parts = new List<string>();
			foreach (var pair in data)
				parts.Add(pair.Key + "=" + pair.Value);
			Debug.Log("[Unity Analytics] " + name + " {" + string.Join(", ", parts) + "}");
			return AnalyticsResult.Ok;
		}
	}
}

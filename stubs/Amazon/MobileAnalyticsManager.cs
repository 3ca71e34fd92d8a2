// Stand-in for the AWS Mobile Analytics manager (Amazon.MobileAnalytics.MobileAnalyticsManager): one
// manager per app id holds a session; recorded events (custom, monetization, and the session's own
// _session.start/_session.pause/_session.resume events) are kept in MobileAnalyticsManager.Recorded
// (host side, read by tests and the player) and logged; nothing is sent.
using System.Collections.Generic;
using System.Linq;
using Amazon.MobileAnalytics.MobileAnalyticsManager.Internal;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.MobileAnalytics.MobileAnalyticsManager.Internal
{
	public class Session
	{
		internal bool Paused;
	}
}

namespace Amazon.MobileAnalytics.MobileAnalyticsManager
{
	public interface IEvent
	{
	}

	public class CustomEvent : IEvent
	{
		internal readonly string EventType;
		internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();
		internal readonly Dictionary<string, double> Metrics = new Dictionary<string, double>();

		public CustomEvent(string eventType)
		{
			EventType = eventType;
		}

		public void AddAttribute(string attributeName, string attributeValue)
		{
			Attributes[attributeName] = attributeValue;
		}

		public void AddMetric(string metricName, double metricValue)
		{
			Metrics[metricName] = metricValue;
		}

		public override string ToString()
		{
			return EventType + " {" + string.Join(", ", Attributes.Select(a => a.Key + "=" + a.Value).Concat(Metrics.Select(m => m.Key + "=" + m.Value))) + "}";
		}
	}

	public class MonetizationEvent : CustomEvent
	{
		public MonetizationEvent() : base("_monetization.purchase")
		{
		}

		public double? Quantity { get; set; }
		public double? ItemPrice { get; set; }
		public string ItemPriceFormatted { get; set; }
		public string ProductId { get; set; }
		public string Store { get; set; }
		public string TransactionId { get; set; }
		public string Currency { get; set; }

		public override string ToString()
		{
			return base.ToString() + " product " + ProductId + " x" + Quantity + " " + ItemPriceFormatted + " (" + ItemPrice + " " + Currency + ") store " + Store + " transaction " + TransactionId;
		}
	}

	public class MobileAnalyticsManager
	{
		// Host side: every event recorded by any manager, in order.
		internal static readonly List<CustomEvent> Recorded = new List<CustomEvent>();
		static readonly Dictionary<string, MobileAnalyticsManager> _instances = new Dictionary<string, MobileAnalyticsManager>();

		readonly string _appId;
		readonly Session _session = new Session();

		static MobileAnalyticsManager()
		{
			EngineHost.ResetHooks.Add(() => { Recorded.Clear(); _instances.Clear(); });
		}

		MobileAnalyticsManager(string appId)
		{
			_appId = appId;
			RecordEvent(new CustomEvent("_session.start"));
		}

		/// <summary>
		/// This stub ignores the credential and region arguments and keys managers by app id alone.
		/// The AWS SDK uses those arguments to authenticate and to choose the endpoint that events
		/// are sent to.
		/// </summary>
		public static MobileAnalyticsManager GetOrCreateInstance(string appID, AWSCredentials credential, RegionEndpoint regionEndpoint)
		{
			MobileAnalyticsManager manager;
			if (!_instances.TryGetValue(appID, out manager))
				_instances[appID] = manager = new MobileAnalyticsManager(appID);
			return manager;
		}

		public void RecordEvent(IEvent theEvent)
		{
			var customEvent = (CustomEvent)theEvent;
			Recorded.Add(customEvent);
			Debug.Log("[Mobile Analytics " + _appId + "] " + customEvent);
		}

		public void PauseSession()
		{
			if (_session.Paused)
				return;
			_session.Paused = true;
			RecordEvent(new CustomEvent("_session.pause"));
		}

		public void ResumeSession()
		{
			if (!_session.Paused)
				return;
			_session.Paused = false;
			RecordEvent(new CustomEvent("_session.resume"));
		}
	}
}

// Not part of Unity's API: the trigger messages of the engine stand-in's 2D physics, which has no bodies or
// contacts. Once a frame, after the fixed steps (where Unity's physics sends them), the world bounds of every
// active and enabled collider are compared with each such trigger collider's: when an overlap begins,
// OnTriggerEnter2D goes to the scripts of both objects, each given the other's collider; when it ends,
// OnTriggerExit2D. A collider that goes inactive, is disabled or is destroyed leaves its overlaps with no message.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		static HashSet<(Collider2D, Collider2D)> s_overlaps = new HashSet<(Collider2D, Collider2D)>();

		static void SendTriggerMessages()
		{
			var colliders = new List<Collider2D>();
			foreach (GameObject go in s_objects)
				if (!go.m_destroyed && go.activeInHierarchy)
					foreach (Component c in go.m_components)
						if (c is Collider2D collider && !c.m_destroyed && collider.enabled) colliders.Add(collider);
			Bounds[] bounds = colliders.ConvertAll(c => c.bounds).ToArray();

			var overlaps = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				if (colliders[i].isTrigger)
					for (int j = 0; j < colliders.Count; j++)
						if (colliders[j].m_gameObject != colliders[i].m_gameObject && !(colliders[j].isTrigger && j < i) && Overlap(bounds[i], bounds[j]))
							overlaps.Add((colliders[i], colliders[j]));

			var active = new HashSet<Collider2D>(colliders);
			foreach ((Collider2D a, Collider2D b) in overlaps)
				if (!s_overlaps.Contains((a, b))) SendPair(a, b, "OnTriggerEnter2D");
			foreach ((Collider2D a, Collider2D b) in s_overlaps)
				if (!overlaps.Contains((a, b)) && active.Contains(a) && active.Contains(b)) SendPair(a, b, "OnTriggerExit2D");
			s_overlaps = overlaps;
		}

		static bool Overlap(Bounds a, Bounds b) =>
			Mathf.Abs(a.center.x - b.center.x) * 2f < a.size.x + b.size.x && Mathf.Abs(a.center.y - b.center.y) * 2f < a.size.y + b.size.y;

		// A script may deactivate or destroy either object: what is gone by then gets nothing.
		static void SendPair(Collider2D a, Collider2D b, string message)
		{
			if (!a.m_destroyed && !b.m_destroyed) SendToObject(a.m_gameObject, message, b, false);
			if (!a.m_destroyed && !b.m_destroyed) SendToObject(b.m_gameObject, message, a, false);
		}
	}
}

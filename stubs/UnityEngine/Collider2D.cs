// Stand-in for UnityEngine.Collider2D, BoxCollider2D, PolygonCollider2D and Rigidbody2D (Unity 2D
// physics). No physics runs: colliders keep their shape and give their world bounds, and a trigger
// collider's overlaps send the trigger messages (EngineHost.Triggers.cs); bodies keep their settings.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		[SerializeField] private bool _isTrigger;

		public bool isTrigger => _isTrigger;

		// World-space box around the collider: a shape without a known size is a point at its position.
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class PolygonCollider2D : Collider2D { }

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 _size = Vector2.one;
		[SerializeField] private Vector2 _offset;

		public Vector2 size
		{
			get => _size;
			set => _size = value;
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = -min;
				for (int i = -1; i <= 1; i += 2)
					for (int j = -1; j <= 1; j += 2)
					{
						Vector3 p = transform.TransformPoint(new Vector3(_offset.x + i * _size.x / 2f, _offset.y + j * _size.y / 2f, 0f));
						min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
						max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
					}
				return new Bounds((min + max) / 2f, max - min);
			}
		}
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] private bool _isKinematic;

		public bool isKinematic
		{
			get => _isKinematic;
			set => _isKinematic = value;
		}
	}
}

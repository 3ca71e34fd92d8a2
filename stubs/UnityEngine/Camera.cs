// Stand-in for UnityEngine.Camera (Unity engine): an orthographic camera looking down +z from its
// position; orthographicSize is half the view height in world units, the width follows the screen's
// aspect (Screen.width / Screen.height). Screen points are pixels from the bottom left; their z is
// the distance in front of the camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		[SerializeField] private float _orthographicSize = 5f;

		// The first camera found.
		public static Camera main => (Camera)FindObjectOfType(typeof(Camera));

		public float orthographicSize
		{
			get => _orthographicSize;
			set => _orthographicSize = value;
		}

		public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

		public Vector3 ScreenToWorldPoint(Vector3 position) =>
			ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(
				c.x + (position.x - 0.5f) * 2f * _orthographicSize * aspect,
				c.y + (position.y - 0.5f) * 2f * _orthographicSize,
				c.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(
				(position.x - c.x) / (2f * _orthographicSize * aspect) + 0.5f,
				(position.y - c.y) / (2f * _orthographicSize) + 0.5f,
				position.z - c.z);
		}
	}
}

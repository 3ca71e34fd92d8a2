// Stand-in for UnityEngine.Transform (Unity engine): local position/rotation/scale, parent and children;
// world values are composed through the parents. Setting parent keeps the world position, as Unity.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
		public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }
		public Vector3 localScale { get => m_localScale; set => m_localScale = value; }

		public Vector3 localEulerAngles
		{
			get => m_localRotation.eulerAngles;
			set => m_localRotation = Quaternion.Euler(value);
		}

		public Vector3 position
		{
			get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
			set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
			set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
		}

		/// <summary>
		/// World scale here is the axis-by-axis product of the local scales up the parent chain,
		/// with rotations ignored; Unity derives lossyScale from the full world matrix, so the two
		/// differ under rotated parents, and the parent setter below keeps world scale by this
		/// simpler rule.
		/// </summary>
		internal Vector3 LossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.LossyScale, m_localScale);

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Divide(p.x, m_localScale.x), Divide(p.y, m_localScale.y), Divide(p.z, m_localScale.z));
		}

		static float Divide(float a, float b) => b == 0f ? 0f : a / b;

		// Moves along the object's own axes (Space.Self).
		public void Translate(Vector3 translation) => position += rotation * translation;

		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

		public void Rotate(Vector3 axis, float angle) => m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);

		public void Rotate(float xAngle, float yAngle, float zAngle) =>
			m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

		public Transform parent
		{
			get => m_parent;
			set
			{
				if (value == m_parent) return;
				for (Transform t = value; t != null; t = t.m_parent)
					if (t == this)
					{
						Debug.LogError("Transform.parent: '" + name + "' cannot become a child of itself or of its children.");
						return;
					}
				Vector3 worldPosition = position, worldScale = LossyScale;
				Quaternion worldRotation = rotation;
				SetParentRaw(value);
				position = worldPosition;
				rotation = worldRotation;
				if (value != null)
				{
					Vector3 ps = value.LossyScale;
					m_localScale = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
				}
				else m_localScale = worldScale;
				EngineHost.Refresh(m_gameObject, true);
			}
		}

		// Re-links the hierarchy only (no world-position keeping, no messages).
		internal void SetParentRaw(Transform newParent)
		{
			GameObject oldRoot = m_gameObject.RootObject;
			m_parent?.m_children.Remove(this);
			m_parent = newParent;
			newParent?.m_children.Add(this);
			if (newParent == null)
			{
				// A root keeps the scene it lay in.
				m_gameObject.m_scene = oldRoot.m_scene;
				m_gameObject.m_limbo = oldRoot.m_limbo;
			}
			EngineHost.Changed();
		}

		public int childCount => m_children.Count;

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
		/// throws a UnityException reporting the child out of bounds.
		/// </summary>
		public Transform GetChild(int index) => m_children[index];

		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();
	}
}

// Stand-in for Unity's Transform: a hierarchy with local position, rotation and scale and the world
// values, directions and matrices derived from them. Reparenting keeps the world pose, as in Unity 4.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		// The world values are worked out once after a change here or above.
		[NonSerialized] bool dirty = true;
		[NonSerialized] Matrix4x4 world;
		[NonSerialized] Quaternion worldRotation;
		[NonSerialized] Vector3 worldScale;

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; Invalidate(); } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; Invalidate(); } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; Invalidate(); } }

		// A clean transform has clean parents, so a dirty one has dirty children.
		internal void Invalidate()
		{
			if (dirty)
				return;
			dirty = true;
			foreach (Transform child in children)
				child.Invalidate();
		}

		void Refresh()
		{
			if (!dirty)
				return;
			Matrix4x4 local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
			if (parentTransform == null)
			{
				world = local;
				worldRotation = m_LocalRotation;
				worldScale = m_LocalScale;
			}
			else
			{
				parentTransform.Refresh();
				world = parentTransform.world * local;
				worldRotation = parentTransform.worldRotation * m_LocalRotation;
				worldScale = Vector3.Scale(parentTransform.worldScale, m_LocalScale);
			}
			dirty = false;
		}

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform == value)
					return;
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool wasActive = gameObject.activeInHierarchy;
				if (parentTransform != null)
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null)
					value.children.Add(this);
				Invalidate();
				position = pos;
				rotation = rot;
				Vector3 parentScale = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
				if (wasActive != gameObject.activeInHierarchy)
					Runtime.ActiveChanged(gameObject, !wasActive);
			}
		}

		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		public Matrix4x4 localToWorldMatrix { get { Refresh(); return world; } }

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { Refresh(); return new Vector3(world.m03, world.m13, world.m23); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { Refresh(); return worldRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { Refresh(); return worldScale; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		/// <summary>
		/// right and up are read-only here, whereas Unity lets both be set and turns the transform
		/// to match.
		/// </summary>
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// "a/b" walks down by names; inactive children are found too.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.children)
					if (!child.destroyed && child.name == part)
					{
						next = child;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}

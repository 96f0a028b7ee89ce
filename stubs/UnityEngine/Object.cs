// Stand-in for Unity's UnityEngine.Object: names, instance ids, Instantiate with "(Clone)" names and
// Destroy at the end of the frame; a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;

		int instanceId = ++nextInstanceId;
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public int GetInstanceID() { return instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return other is Object ? this == (Object)other : (other == null && destroyed); }
		public override int GetHashCode() { return instanceId; }

		// A destroyed object prints as "null", as Unity's does.
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// An asset (mesh, material...) instantiated on its own is a copy of its values under a new id.
		internal virtual Object CopyAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextInstanceId;
			return copy;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		public static void Destroy(Object obj) { Runtime.Destroy(obj); }

		public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Runtime.Objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c) && !c.destroyed)
							return c;
			return null;
		}
	}
}

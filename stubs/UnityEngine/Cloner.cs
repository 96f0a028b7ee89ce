// Stand-in for the way Unity copies objects: Instantiate makes new component instances (their field
// initializers run), then copies the serialized fields (public and [SerializeField] ones, [Serializable]
// classes, arrays and lists by value), with references into the copied hierarchy pointing at the copies.
// Private state and auto-properties of the game's scripts are not copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject;
			if (source == null && original is Component)
				source = ((Component)original).gameObject;
			if (source == null)
				return original.CopyAsset();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyHierarchy(source, null, map);
			root.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				root.transform.localPosition = position.Value;
				root.transform.localRotation = rotation.Value;
			}
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, IsEngine(pair.Key.GetType()), map);
			if (root.activeInHierarchy)
				Runtime.ActiveChanged(root, true);
			return map[original];
		}

		static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			if (!source.activeSelf)
				copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if (parent != null)
			{
				copy.transform.parentTransform = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made.go = copy;
				copy.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in source.transform.children)
				if (!child.destroyed)
					CopyHierarchy(child.gameObject, copy.transform, map);
			return copy;
		}

		static bool IsEngine(Type type) { return type.Assembly == typeof(Object).Assembly; }

		// The engine's own components keep all their state but what is marked [NonSerialized].
		static bool Serialized(FieldInfo field, bool engine)
		{
			if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsStatic)
				return false;
			if (engine)
				return true;
			if (field.IsInitOnly || !(field.IsPublic || field.IsDefined(typeof(SerializeField), false)))
				return false;
			return SerializableType(field.FieldType);
		}

		static bool SerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			// Nested arrays and lists pass this test, though Unity does not serialize them.
			if (type.IsArray)
				return type.GetArrayRank() == 1 && SerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return SerializableType(type.GetGenericArguments()[0]);
			if (type.IsValueType && IsEngine(type))
				return true;
			return type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type);
		}

		static void CopyFields(object source, object target, bool engine, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(Fields))
					if (Serialized(field, engine))
						field.SetValue(target, CopyValue(field.GetValue(source), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null)
				return null;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string)
				return value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list)
					copy.Add(CopyValue(item, map));
				return copy;
			}
			object made = Activator.CreateInstance(type, true);
			CopyFields(value, made, false, map);
			return made;
		}

		// As Unity does for a new script: serialized strings, arrays, lists and [Serializable] classes
		// are never null.
		internal static void FillSerializable(object target)
		{
			if (IsEngine(target.GetType()))
				return;
			for (Type t = target.GetType(); t != null && !IsEngine(t) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(Fields))
				{
					if (!Serialized(field, false) || typeof(Object).IsAssignableFrom(field.FieldType))
						continue;
					Type type = field.FieldType;
					object value = field.GetValue(target);
					if (value != null)
					{
						if (!type.IsValueType && !(value is string) && !(value is IList))
							FillSerializable(value);
						continue;
					}
					if (type == typeof(string))
						field.SetValue(target, string.Empty);
					else if (type.IsArray)
						field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (!type.IsValueType)
					{
						object made = Activator.CreateInstance(type, true);
						if (!(made is IList))
							FillSerializable(made);
						field.SetValue(target, made);
					}
				}
		}
	}
}

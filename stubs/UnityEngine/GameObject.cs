// Stand-in for Unity's GameObject, Component, Behaviour and MonoBehaviour: components, active state,
// tags and layers, lookups by name, path and tag, primitives. The lifecycle lives in Runtime.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Components sit in one list with the Transform first, and GetComponent returns the first live
	/// match in that order. AddComponent adds any required types before the new one, and runs
	/// Attached before a MonoBehaviour is activated. Of Unity's primitive types, only Cube and Quad
	/// exist here.
	/// </summary>
	public enum PrimitiveType { Cube = 3, Quad = 5 }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		// A resource template: never active, never in the scene, never sent messages.
		internal bool template;
		bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			if (!template)
				Runtime.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, and FindGameObjectsWithTag gives an empty array
		/// for a tag no object carries; Unity throws for a tag not defined in the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return !template && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Runtime.ActiveChanged(this, !was);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Cloner.FillSerializable(c);
			c.Attached();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && activeInHierarchy)
				Runtime.Activate(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T)
					list.Add((T)(object)c);
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, includeInactive, list);
		}

		// A plain name matches any active object; "a/b" finds a child path under an active object named a.
		public static GameObject Find(string name)
		{
			// A leading slash is dropped, so "/a/b" matches any active object named a, where Unity
			// takes it to mean a root object.
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in Runtime.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != parts[0])
					continue;
				if (parts.Length == 1)
					return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Runtime.objects.FindAll(go => !go.destroyed && go.activeInHierarchy && go.tag == tag).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>().sharedMesh = type == PrimitiveType.Cube ? Mesh.Cube() : Mesh.Quad();
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Cube)
				go.AddComponent<BoxCollider>();
			else
				go.AddComponent<MeshCollider>();
			return go;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Renderer renderer { get { return go.renderer; } }
		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Camera camera { get { return go.camera; } }
		public AudioSource audio { get { return go.audio; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		// Called once the component is on its object, before Awake: built-in components fit themselves here.
		internal virtual void Attached() { }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					Runtime.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, enableSent;

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine); }
	}
}

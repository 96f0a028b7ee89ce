// Stand-in for the Unity player loop: the frame the host runs (FixedUpdate steps with physics, Update,
// coroutines, LateUpdate, render messages, OnGUI, end of frame), the component lifecycle (Awake and
// OnEnable at creation or activation, Start before the first update, OnDisable and OnDestroy) and
// Destroy at the end of the frame. Messages are found by name; an exception in one is logged and the
// loop goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Runtime
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		static readonly RenderTexture source = new RenderTexture(0, 0, 0), destination = new RenderTexture(0, 0, 0);

		// Seconds a frame lasts; the host may change it.
		public static float FrameTime = 0.02f;

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		public static IEnumerable<GameObject> Roots { get { return objects.FindAll(go => go.transform.parent == null); } }

		// Runs one frame.
		public static void Frame()
		{
			Time.BeginFrame(FrameTime);
			RunStarts();
			while (Time.NextFixedStep())
			{
				RunStarts();
				Broadcast("FixedUpdate");
				Physics.Step();
				Coroutine.Resume(Coroutine.Phase.Fixed);
			}
			Time.EndFixedSteps();
			RunStarts();
			Broadcast("Update");
			Coroutine.Resume(Coroutine.Phase.Update);
			RunStarts();
			Broadcast("LateUpdate");
			Render();
			GUI.labels.Clear();
			// OnGUI goes out once a frame here, while Unity calls it several times a frame, once
			// for each GUI event such as layout and repaint.
			Broadcast("OnGUI");
			Coroutine.Resume(Coroutine.Phase.EndOfFrame);
			ProcessDestroys();
			Input.EndFrame();
		}

		// Unloads the scene at once, as loading another level does.
		public static void Clear()
		{
			foreach (GameObject go in Roots)
				DestroyNow(go);
			destroyQueue.Clear();
			startQueue.Clear();
		}

		static void Render()
		{
			// Cameras are taken in creation order with no sort by depth, whereas Unity renders
			// them from the lowest depth up.
			foreach (GameObject go in objects.ToArray())
			{
				Camera cam = go.GetComponent<Camera>();
				if (cam == null || !cam.enabled || !go.activeInHierarchy)
					continue;
				SendAll(go, "OnPreCull");
				SendAll(go, "OnPreRender");
				Broadcast("OnRenderObject");
				SendAll(go, "OnPostRender");
				// Source and destination are 0×0 textures that nothing reads; in Unity the source
				// holds the camera's rendered image.
				SendAll(go, "OnRenderImage", source, destination);
			}
		}

		static bool Ready(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.started && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		// The newest objects are sent a message first.
		static void Broadcast(string message)
		{
			GameObject[] all = objects.ToArray();
			for (int i = all.Length - 1; i >= 0; i--)
				if (all[i].activeInHierarchy)
					SendAll(all[i], message);
		}

		static void SendAll(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && Ready(mb))
					Send(mb, message, args);
			}
		}

		// Physics messages reach every script on the object, enabled or not, as in Unity.
		internal static void SendPhysics(GameObject go, string message, object arg)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.awoken && !mb.destroyed)
					Send(mb, message, arg);
			}
		}

		static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> table;
			if (!messages.TryGetValue(type, out table))
				messages[type] = table = new Dictionary<string, MethodInfo>();
			MethodInfo method;
			if (!table.TryGetValue(name, out method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsAbstract)
						{
							method = m;
							break;
						}
				table[name] = method;
			}
			return method;
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo method = FindMessage(mb.GetType(), message);
			if (method == null)
				return;
			try
			{
				object result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
				// Any message that returns an IEnumerator is run as a coroutine here; Unity does
				// this for Start and some event messages but reports an error for Update.
				if (result is System.Collections.IEnumerator)
					mb.StartCoroutine((System.Collections.IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (mb.destroyed)
				return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.enableSent && mb.gameObject.activeInHierarchy && !mb.destroyed)
			{
				mb.enableSent = true;
				Send(mb, "OnEnable");
			}
			if (!mb.started && !startQueue.Contains(mb))
				startQueue.Add(mb);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb.enableSent)
			{
				mb.enableSent = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || !mb.gameObject.activeInHierarchy)
				return;
			if (mb.enabled)
				Activate(mb);
			else
				Disable(mb);
		}

		// The object and those of its children that follow it went active or inactive.
		internal static void ActiveChanged(GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null)
					continue;
				if (active)
					Activate(mb);
				else
				{
					Disable(mb);
					Coroutine.StopAll(mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					ActiveChanged(child.gameObject, active);
		}

		static void RunStarts()
		{
			for (bool ran = true; ran; )
			{
				ran = false;
				foreach (MonoBehaviour mb in startQueue.ToArray())
				{
					if (mb.destroyed)
						startQueue.Remove(mb);
					else if (mb.enabled && mb.gameObject.activeInHierarchy)
					{
						startQueue.Remove(mb);
						mb.started = true;
						Send(mb, "Start");
						ran = true;
					}
				}
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj))
				destroyQueue.Add(obj);
		}

		static void ProcessDestroys()
		{
			while (destroyQueue.Count > 0)
			{
				Object[] list = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object obj in list)
					DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			// Destroying a Transform here destroys its whole object, whereas Unity refuses with a
			// logged error and leaves the object alone.
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				if (go.transform.parentTransform != null)
					go.transform.parentTransform.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (component is Transform)
				DestroyNow(component.gameObject);
			else if (component != null)
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			else
				obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed)
			{
				Disable(mb);
				if (mb.awoken)
					Send(mb, "OnDestroy");
				Coroutine.StopAll(mb);
			}
			c.destroyed = true;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// A running coroutine: it resumes after Update (null, WaitForSeconds), after the physics step
	// (WaitForFixedUpdate), at the end of the frame (WaitForEndOfFrame) or when a nested one ends.
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		static readonly List<Coroutine> running = new List<Coroutine>();
		static Phase current = Phase.Update;
		static int step;

		readonly MonoBehaviour owner;
		readonly System.Collections.IEnumerator routine;
		object wait;
		float resumeAt;
		int yieldFrame, yieldStep;
		Phase yieldPhase;
		bool done;

		Coroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal static Coroutine Start(MonoBehaviour owner, System.Collections.IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			running.Add(c);
			c.Step();
			return c;
		}

		void Step()
		{
			bool more;
			try
			{
				more = routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more)
			{
				Finish();
				return;
			}
			wait = routine.Current;
			yieldFrame = Time.frameCount;
			yieldStep = step;
			yieldPhase = current;
			WaitForSeconds seconds = wait as WaitForSeconds;
			if (seconds != null)
				resumeAt = Time.time + seconds.seconds;
			Coroutine nested = wait as Coroutine;
			if (nested != null && nested.done)
				Step();
		}

		void Finish()
		{
			done = true;
			running.Remove(this);
			foreach (Coroutine c in running.ToArray())
				if (c.wait == this && !c.done)
					c.Step();
		}

		bool Due(Phase phase)
		{
			if (wait is Coroutine)
				return false;
			if (wait is WaitForFixedUpdate)
				return phase == Phase.Fixed && step > yieldStep;
			if (wait is WaitForEndOfFrame)
				return phase == Phase.EndOfFrame && !(yieldFrame == Time.frameCount && yieldPhase == Phase.EndOfFrame);
			if (phase != Phase.Update || Time.frameCount <= yieldFrame)
				return false;
			return !(wait is WaitForSeconds) || Time.time >= resumeAt;
		}

		internal static void Resume(Phase phase)
		{
			current = phase;
			if (phase == Phase.Fixed)
				step++;
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
					c.Stop();
				else if (c.Due(phase))
					c.Step();
			}
			current = Phase.Update;
		}

		void Stop()
		{
			done = true;
			running.Remove(this);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine c in running.ToArray())
				if (ReferenceEquals(c.owner, owner))
					c.Stop();
		}
	}
}

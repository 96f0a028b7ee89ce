// Stand-in for Unity's Time, Input, KeyCode and Screen. The host sets the input of each frame: keys
// (down, held, up), mouse position, axes and typed text; "Horizontal" and "Vertical" follow A/D/W/S and
// the arrow keys as Unity's default input manager does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Time advances only by the delta the host passes to BeginFrame, and fixed steps catch up to
	/// it. smoothDeltaTime is the raw deltaTime, where Unity smooths it.
	/// </summary>
	public static class Time
	{
		static double now, fixedNow;
		static bool inFixedStep;
		static float frameDelta;

		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float deltaTime { get; private set; }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }

		// Inside the physics steps time reads the fixed time, as in Unity.
		public static float time { get { return (float)(inFixedStep ? fixedNow : now); } }

		internal static void BeginFrame(float delta)
		{
			frameCount++;
			deltaTime = frameDelta = delta;
			now += delta;
		}

		internal static bool NextFixedStep()
		{
			if (fixedNow + fixedDeltaTime > now + 1e-6)
				return false;
			fixedNow += fixedDeltaTime;
			inFixedStep = true;
			deltaTime = fixedDeltaTime;
			return true;
		}

		internal static void EndFixedSteps()
		{
			inFixedStep = false;
			deltaTime = frameDelta;
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = string.Empty;

		public static bool anyKeyDown { get { return down.Count > 0; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }

		static KeyCode KeyFromName(string name)
		{
			KeyCode key;
			if (name.Length == 1 && char.IsDigit(name[0]))
				return KeyCode.Alpha0 + (name[0] - '0');
			// An unknown name gives None, so GetKeyDown returns false where Unity throws; Unity's
			// lower-case names such as "up" are not matched.
			return Enum.TryParse(name, true, out key) ? key : KeyCode.None;
		}

		/// <summary>
		/// Keys move the axis to ±1 at once, where Unity's default axes ramp with sensitivity and
		/// gravity.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float value;
			axes.TryGetValue(axisName, out value);
			if (axisName == "Horizontal")
				value += Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
			else if (axisName == "Vertical")
				value += Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
			else
				return value;
			return Mathf.Clamp(value, -1f, 1f);
		}

		static float Pair(KeyCode a, KeyCode b) { return held.Contains(a) || held.Contains(b) ? 1f : 0f; }

		// The host's side: hold or release a key, press one for a single frame, set an axis.
		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key))
				down.Add(key);
			else if (!pressed && held.Remove(key))
				up.Add(key);
		}

		public static void Tap(KeyCode key)
		{
			SetKey(key, true);
			tapped.Add(key);
		}

		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			inputString = string.Empty;
			foreach (KeyCode key in tapped)
				SetKey(key, false);
			tapped.Clear();
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}
}

// Stand-in for Unity's Application, PlayerPrefs, Debug, GUI and the serialization attributes. What the
// game asks of the application (a level to load, quitting, an address to open) is recorded for the host;
// PlayerPrefs are kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		// The folder of the built program; the resources lie in its Resources folder.
		public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

		// Set by LoadLevel; the host loads that scene and clears it.
		public static int? RequestedLevel { get; set; }
		public static bool QuitRequested { get; set; }
		public static readonly List<string> OpenedURLs = new List<string>();

		public static void LoadLevel(int index) { RequestedLevel = index; }
		public static void Quit() { QuitRequested = true; }
		public static void OpenURL(string url) { OpenedURLs.Add(url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> values;
		static string path = Path.Combine(Application.dataPath, "PlayerPrefs.json");

		// The file the prefs are kept in; setting it reads that file again.
		public static string FilePath
		{
			get { return path; }
			set { path = value; values = null; }
		}

		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(path)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
						: new Dictionary<string, JsonElement>();
				return values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
			File.WriteAllText(path, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : 0;
		}

		public static float GetFloat(string key)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f;
		}

		public static string GetString(string key)
		{
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : string.Empty;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Debug
	{
		public static void Log(object message, Object context = null) { System.Console.Error.WriteLine(message); }
		public static void LogWarning(object message, Object context = null) { System.Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message, Object context = null) { System.Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { System.Console.Error.WriteLine("Exception: " + exception); }
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextClipping { Overflow, Clip }

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public bool wordWrap;
		public TextAnchor alignment;
		public TextClipping clipping;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		internal static readonly List<string> labels = new List<string>();

		// The labels drawn in the current frame's OnGUI.
		public static IList<string> Labels { get { return labels.AsReadOnly(); } }

		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
}

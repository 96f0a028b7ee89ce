/*
 * Turns lines of standard input into simulated play. The first argument picks the scene, which
 * Scenes.Load builds. Run splits each line into a command word and its arguments and sends it to
 * the Input class, to Frames, which steps the runtime and loads any level a frame asks for, or to
 * Dump. Dump prints the object tree, the labels drawn in the last GUI pass, the sounds played
 * since the last dump and what the game asked of the application. A line that fails to parse is
 * reported and the loop goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
	// Plays the engine's part: loads the scene asked for, then reads commands from standard input, one a
	// line, until it ends (see the README).
	public static class Program
	{
		public static int Main(string[] args)
		{
			// With no argument the menu starts; only "menu" and "game" are accepted, as levels 0
			// and 1.
			string scene = args.Length > 0 ? args[0] : "menu";
			if (scene != "menu" && scene != "game")
			{
				System.Console.Error.WriteLine("usage: example menu|game");
				// Exit code 2 marks a bad scene name; 0 is returned once input ends.
				return 2;
			}
			Scenes.Load(scene == "menu" ? 0 : 1);
			string line;
			// ReadLine gives null at the end of input, which ends the loop.
			while ((line = System.Console.ReadLine()) != null)
			{
				try
				{
					// Only parse and argument errors are caught. A missing word throws
					// IndexOutOfRangeException, an unknown key name throws ArgumentException, and
					// both are reported. Any other exception leaves Main.
					Run(line.Trim());
				}
				catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
				{
					System.Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
				}
			}
			return 0;
		}

		/// <summary>
		/// The name is matched ignoring case, so "space" gives KeyCode.Space.
		/// </summary>
		static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

		/// <summary>
		/// Invariant culture means a dot is the decimal separator whatever the machine's locale.
		/// </summary>
		static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

		static void Run(string line)
		{
			// Empty entries are dropped, so several spaces in a row count as one separator.
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines whose first word starts with # are ignored.
			if (words.Length == 0 || words[0].StartsWith("#"))
				return;
			// This is everything after the command word with its inner spaces kept, so "text hello
			// world" gives "hello world".
			string rest = line.Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "key": Input.Tap(Key(words[1])); break;
				case "hold": Input.SetKey(Key(words[1]), true); break;
				case "release": Input.SetKey(Key(words[1]), false); break;
				case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0f); break;
				// The last word is the value and everything before the last space is the axis
				// name, so "axis Mouse X 0.5" sets "Mouse X" to 0.5. With no space, Substring
				// throws an ArgumentException, which is reported.
				case "axis": Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), Number(words[words.Length - 1])); break;
				case "text": Input.inputString = rest; break;
				case "frames": Frames(int.Parse(words[1], CultureInfo.InvariantCulture)); break;
				// With no path, every root is dumped.
				case "dump": Dump(rest); break;
				default: throw new ArgumentException("unknown command");
			}
		}

		static void Frames(int count)
		{
			// A count of zero or less runs no frame.
			for (int i = 0; i < count; i++)
			{
				Runtime.Frame();
				// A level asked for during a frame is loaded before the next one. The request is
				// cleared first, so it is loaded only once.
				if (Application.RequestedLevel.HasValue)
				{
					int level = Application.RequestedLevel.Value;
					Application.RequestedLevel = null;
					System.Console.WriteLine("loading level " + level);
					Scenes.Load(level);
				}
			}
		}

		static void Dump(string path)
		{
			StringBuilder text = new StringBuilder();
			if (path == string.Empty)
				foreach (GameObject root in Runtime.Roots)
					Write(root.transform, 0, text);
			else if (GameObject.Find(path) != null)
				Write(GameObject.Find(path).transform, 0, text);
			else
				text.AppendLine("no active object " + path);
			// These are the labels drawn since the GUI last emptied its list. Newlines are escaped
			// so each label stays on one line.
			foreach (string label in GUI.Labels)
				text.AppendLine("gui: " + label.Replace("\n", "\\n"));
			foreach (FMOD_StudioSystem.PlayedEvent e in FMOD_StudioSystem.instance.Played)
				text.AppendLine("sound: " + e.path + " at " + e.position + " volume " + e.volume.ToString("0.00", CultureInfo.InvariantCulture));
			// The list is emptied after printing, so each dump shows only the sounds played since
			// the previous one.
			FMOD_StudioSystem.instance.Played.Clear();
			if (Application.RequestedLevel.HasValue)
				text.AppendLine("level asked: " + Application.RequestedLevel.Value);
			// Opened addresses and the quit flag are never cleared here, so they show again in
			// every later dump.
			foreach (string url in Application.OpenedURLs)
				text.AppendLine("url opened: " + url);
			if (Application.QuitRequested)
				text.AppendLine("quit asked");
			System.Console.Write(text);
		}

		// Where a point shows on the screen of the main camera, so the mouse can be put on it.
		public static bool OnScreen(Vector3 point, out Vector2 pixel)
		{
			pixel = Vector2.zero;
			Camera cam = Camera.main;
			if (cam == null)
				return false;
			Vector3 local = cam.transform.InverseTransformPoint(point);
			// Sine over cosine gives the tangent of half the vertical field of view.
			float tan = Mathf.Sin(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
			// Dividing by depth projects the point onto the view plane. The result is scaled so
			// the view's edges fall at -1 and 1, then mapped onto 0 to the screen size. With tan
			// 1, aspect 2 and local (1, 0, 2), x is (0.5 / 2 + 1) * 0.5 = 0.625 of the width.
			pixel = new Vector2((local.x / local.z / (tan * cam.aspect) + 1f) * 0.5f * Screen.width, (local.y / local.z / tan + 1f) * 0.5f * Screen.height);
			// Returns false for points at or behind the camera or off the screen, though pixel
			// still holds the projected value.
			return local.z > 0f && pixel.x >= 0f && pixel.x <= Screen.width && pixel.y >= 0f && pixel.y <= Screen.height;
		}

		// One line an object: name, world position, local scale, turn, where it shows on screen, text and colour;
		// inactive objects are named but not opened.
		static void Write(Transform t, int depth, StringBuilder text)
		{
			// Each depth level indents by two spaces.
			text.Append(' ', depth * 2).Append(t.name).Append(' ').Append(t.position).Append(" scale ").Append(t.localScale);
			// The turn is printed only when the rotation differs from identity.
			if (t.rotation != Quaternion.identity)
				text.Append(" turned ").Append(t.eulerAngles);
			if (!t.gameObject.activeInHierarchy)
			{
				text.AppendLine(" inactive");
				return;
			}
			Vector2 pixel;
			// Screen positions are printed only for objects with a collider, those the mouse can
			// hit.
			if (t.GetComponent<Collider>() != null && OnScreen(t.position, out pixel))
				text.Append(" px ").Append(pixel);
			TextMesh mesh = t.GetComponent<TextMesh>();
			// Newlines in the text are escaped so each object stays on one line.
			if (mesh != null && mesh.text != string.Empty)
				text.Append(" text \"").Append(mesh.text.Replace("\n", "\\n")).Append("\" ").Append(mesh.color);
			Renderer renderer = t.GetComponent<Renderer>();
			if (renderer != null && renderer.sharedMaterial != null)
				text.Append(" colour ").Append(renderer.sharedMaterial.color);
			text.AppendLine();
			// Enumerating a Transform yields its children, so the recursion prints the tree depth
			// first.
			foreach (Transform child in t)
				Write(child, depth + 1, text);
		}
	}
}

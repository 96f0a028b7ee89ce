using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;

// Drives the example's scenes the way the host does: fresh saves, frames, keys and the mouse.
static class World
{
	public static void Load(int level)
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		Application.RequestedLevel = null;
		Application.QuitRequested = false;
		Application.OpenedURLs.Clear();
		Scenes.Load(level);
		Frames(2);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Runtime.Frame();
	}

	public static void Tap(KeyCode key)
	{
		Input.Tap(key);
		Frames(1);
	}

	public static void Hold(KeyCode key, int frames)
	{
		Input.SetKey(key, true);
		Frames(frames);
		Input.SetKey(key, false);
		Frames(1);
	}

	// Moves the player as a portal does.
	public static void Teleport(Vector3 position)
	{
		PlayerController.Instance.transform.position = position;
		PlayerController.Instance.GetComponent<RaycastCollision>().reset();
		World.Frames(3);
	}

	public static T Find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	// Puts the mouse over a point of the world, as the main camera shows it.
	public static void Point(Vector3 world)
	{
		Vector2 pixel;
		Assert(Example.Program.OnScreen(world, out pixel), "off screen: " + world);
		Input.mousePosition = pixel;
		Frames(3);
	}

	static void Assert(bool condition, string message)
	{
		if (!condition)
			throw new InvalidOperationException(message);
	}

	// A program text file where NodeContext reads programs.
	public static string Program(string name, params string[] lines)
	{
		File.WriteAllText(Path.Combine(Application.dataPath, "Resources", name + ".txt"),
			"Null Program --- Id, Function, x, y, InputId0, InputId1, InputId2 --- (0.4)\n" + string.Concat(lines.Select(l => l + "\n")));
		return name;
	}
}

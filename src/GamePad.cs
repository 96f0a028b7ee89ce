using UnityEngine;

/// <summary>
/// The game's controls, read from the mouse and keyboard: left mouse clicks and fires, right mouse
/// alt-clicks, Tab edits the gun's program, Space jumps, Escape exits, the arrow keys step through lists.
/// </summary>
public static class GamePad
{
	private static bool usingMouse = true;

	public static bool ClickDown { get { return Input.GetKeyDown(KeyCode.Mouse0); } }
	public static bool ClickHold { get { return Input.GetKey(KeyCode.Mouse0); } }
	public static bool ClickUp { get { return Input.GetKeyUp(KeyCode.Mouse0); } }
	public static bool AltClickDown { get { return Input.GetKeyDown(KeyCode.Mouse1); } }
	public static bool AltClickKey { get { return Input.GetKey(KeyCode.Mouse1); } }

	public static bool FireKey { get { return Input.GetKeyDown(KeyCode.Mouse0); } }
	public static bool ExitKey { get { return Input.GetKeyDown(KeyCode.Escape); } }
	public static bool EditKey { get { return Input.GetKeyDown(KeyCode.Tab); } }
	public static bool JumpKey { get { return Input.GetKeyDown(KeyCode.Space); } }

	public static Vector3 Mouse { get { return Input.mousePosition; } }

	// Moving the mouse up gives a negative y, which pitches the head up.
	public static Vector2 RotationAxis
	{
		get { return new Vector2(Input.GetAxis("Mouse X"), -Input.GetAxis("Mouse Y")); }
	}

	public static Vector2 MovementAxis
	{
		get { return new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical")); }
	}

	// One step per press, so a list moves once each time an arrow key goes down.
	public static Vector2 DpadAxis
	{
		get
		{
			float x = (Input.GetKeyDown(KeyCode.RightArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.LeftArrow) ? 1 : 0);
			float y = (Input.GetKeyDown(KeyCode.UpArrow) ? 1 : 0) - (Input.GetKeyDown(KeyCode.DownArrow) ? 1 : 0);
			return new Vector2(x, y);
		}
	}

	public static float Scroll
	{
		get
		{
			float wheel = Input.GetAxis("Mouse ScrollWheel");
			return wheel > 0 ? 1 : (wheel < 0 ? -1 : 0);
		}
	}

	// True unless the last input was an arrow key.
	public static bool UsingMouse
	{
		get
		{
			if (DpadAxis != Vector2.zero)
				usingMouse = false;
			else if (ClickDown || AltClickDown || Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
				usingMouse = true;
			return usingMouse;
		}
	}
}

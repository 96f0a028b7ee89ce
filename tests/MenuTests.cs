/*
 * Drives the main menu of scene 0 by pointing at and tapping items under Menu/Alignment. It checks
 * text, colours, saved settings and the Application flags. World.Load resets those flags before
 * each scene, so every check sees only this test's clicks.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	static TextMesh Text(string path) { return World.Find<TextMesh>("Menu/Alignment/" + path); }

	static void Click(string path)
	{
		World.Point(GameObject.Find("Menu/Alignment/" + path).transform.position);
		World.Tap(KeyCode.Mouse0);
	}

	[Fact]
	public void EachItemDoesItsPart()
	{
		World.Load(0);
		Assert.Equal("ALPHA 1.82", Text("Version").text);
		// Sandbox starts faded at alpha 0.1 and requests no level while locked. The second test
		// sets GameSave.Sandbox to 1 to unlock it.
		Assert.Equal(0.1f, Text("Items/Sandbox").color.a);
		Click("Items/Sandbox");
		Assert.Null(Application.RequestedLevel);

		World.Point(Text("Items/Credits").transform.position);
		Assert.Equal(Color.black, Text("Items/Credits").color);
		// The drawn cursor shows where the mouse is.
		Vector2 cursor;
		// OnScreen maps the drawn cursor's world position to pixels, which must lie within one
		// pixel of where the mouse was pointed.
		Assert.True(Example.Program.OnScreen(GameObject.Find("MainCamera/Cursor").transform.position, out cursor));
		Assert.InRange(Vector3.Distance(cursor, Input.mousePosition), 0f, 1f);
		Click("Items/Options");
		Click("Options/Rift");
		Assert.Equal("OCULUS RIFT ON", Text("Options/Rift").text);
		Assert.Equal(1, GameSave.Rift.Value);
		Click("Options/Back");
		Click("Items/Credits");
		Click("Credits/Credits/MemberC");
		Assert.Equal(new[] { "http://twitter.com/member_c" }, Application.OpenedURLs);
		Click("Credits/Back");
		Click("Items/Quit");
		Assert.True(Application.QuitRequested);
		Click("Items/Story");
		Assert.Equal(1, Application.RequestedLevel);
	}

	[Fact]
	public void UnlockedSandboxLoadsItsLevel()
	{
		World.Load(1);
		GameSave.Sandbox.Value = 1;
		// Reloading scene 0 after setting the flag makes the menu read it again, so Sandbox turns
		// white and requests level 2.
		Example.Scenes.Load(0);
		World.Frames(2);
		Assert.Equal(Color.white, Text("Items/Sandbox").color);
		Click("Items/Sandbox");
		Assert.Equal(2, Application.RequestedLevel);
	}
}

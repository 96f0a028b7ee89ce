/*
 * Drives the node editor through simulated input and checks links, node counts and screen state.
 * OpenObjectScreen opens the editor by holding the right mouse button. Part, Drag, Item and Click
 * turn scene paths and positions into mouse moves through World.Point. Each step runs frames
 * before the next assertion reads the scene.
 */
using UnityEngine;
using Xunit;

public class EditorTests
{
	const string screen = "MainCamera/IDE/Screen/";

	/// <summary>
	/// Waits 20 frames after loading, holds the right button for 3 frames, then waits 60 more.
	/// Without the wait the screen is not there yet, and Part's GameObject.Find returns null, so
	/// reading .transform throws.
	/// </summary>
	static void OpenObjectScreen()
	{
		World.Load(1);
		World.Frames(20);
		World.Hold(KeyCode.Mouse1, 3);
		World.Frames(60);
	}

	static Transform Part(string path) { return GameObject.Find(screen + path).transform; }

	[Fact]
	public void DraggingAnOutputOntoAnInputLinksTheNodes()
	{
		OpenObjectScreen();
		NodeModel alongY = Part("NodeAlongY(Clone)/GUINode(Clone)").GetComponent<NodeModel>();
		Transform wave = Part("NodeWave(Clone)/GUINode(Clone)");
		Transform input = Part("NodeAlongY(Clone)/GUINode(Clone)/ConnectorIn(Clone)");
		// The loaded program already links the wave node to input 0 of the along-y node.
		Assert.Equal(wave, alongY.Inputs[0]);

		// Tapping a linked input connector clears its link, so input 0 reads null three frames
		// later.
		World.Point(input.position);
		World.Tap(KeyCode.Mouse0);
		World.Frames(3);
		Assert.Null(alongY.Inputs[0]);

		// GetChild(3) picks the target connector by child order, so reordering the node prefab's
		// children changes which socket this drag reaches.
		Drag(wave.Find("ConnectorOut(Clone)"), Part("NodeTranslateObject(Clone)/GUINode(Clone)").GetChild(3));
		Assert.Equal(alongY.transform, Part("NodeTranslateObject(Clone)/GUINode(Clone)").GetComponent<NodeModel>().Inputs[1]);
		// Dragging the wave output back onto the emptied input restores the original link.
		Drag(wave.Find("ConnectorOut(Clone)"), input);
		Assert.Equal(wave, alongY.Inputs[0]);
	}

	/// <summary>
	/// Presses the left button over from and gives it two frames before moving to to while still
	/// held. It then releases and waits five frames so the drop has been applied before the caller
	/// asserts.
	/// </summary>
	static void Drag(Transform from, Transform to)
	{
		World.Point(from.position);
		Input.SetKey(KeyCode.Mouse0, true);
		World.Frames(2);
		World.Point(to.position);
		Input.SetKey(KeyCode.Mouse0, false);
		World.Frames(5);
	}

	[Fact]
	public void OpenAddFromInventoryDeleteThroughTheRemoverAndClose()
	{
		OpenObjectScreen();
		Assert.True(ScreenManager.AnyActive());
		NodeContext context = GameObject.Find("MainCamera/IDE/Screen").GetComponent<NodeContext>();
		InventoryModel inventory = GameObject.Find("MainCamera/IDE/Inventory").GetComponent<InventoryModel>();

		// Item is evaluated before Click's 20-frame wait, so the TWO entry must already be in
		// Items once the NUMBERS tap frame has run.
		Click(Item(inventory, "NUMBERS"));
		Click(Item(inventory, "TWO"));
		World.Frames(60);
		Transform two = Part("NodeTwo(Clone)/GUINode(Clone)");
		// The program came with four nodes, so adding TWO makes five.
		Assert.Equal(5, context.GetComponentsInChildren<NodeImpl>().Length);

		// Dropping a node onto the remover deletes it, bringing the count back to four.
		Drag(two, context.GetComponent<NodeScreen>().Remover);
		Assert.Equal(4, context.GetComponentsInChildren<NodeImpl>().Length);

		// The 150-frame wait lets the screen finish closing before the manager, the screen object
		// and the pause flag are checked.
		World.Tap(KeyCode.Escape);
		World.Frames(150);
		Assert.False(ScreenManager.AnyActive());
		Assert.False(context.gameObject.activeSelf);
		Assert.False(GameManager.Instance.Paused);
	}

	/// <summary>
	/// Compares the exact TextMesh text of each item's Text child. When nothing matches, it throws
	/// an xUnit failure instead of returning null.
	/// </summary>
	static Transform Item(InventoryModel inventory, string text)
	{
		foreach (Transform item in inventory.Items)
			if (item.Find("Text").GetComponent<TextMesh>().text == text)
				return item;
		throw new Xunit.Sdk.XunitException("no item " + text);
	}

	/// <summary>
	/// The 20-frame wait lets the previous click settle before pointing; World.Tap then adds one
	/// frame.
	/// </summary>
	static void Click(Transform item)
	{
		World.Frames(20);
		World.Point(item.position);
		World.Tap(KeyCode.Mouse0);
	}

	[Fact]
	public void AWallInFrontHidesAnObjectFromTheCursor()
	{
		World.Load(1);
		World.Frames(20);
		// Right after loading, the cursor is over the object. A cube placed at z 3, between the
		// player and the object, blocks it within three frames.
		ProgrammableObject target = World.Find<ProgrammableObject>("Object");
		Assert.True(target.MouseOver);
		GameObject.CreatePrimitive(PrimitiveType.Cube).transform.position = new Vector3(0f, 1.5f, 3f);
		World.Frames(3);
		Assert.False(target.MouseOver);
	}

	[Fact]
	public void SelectingAScreenWithTheKeysPassesOverLockedNodes()
	{
		World.Load(1);
		// After the name, each line holds the lock flag, x and y, then three input ids. The second
		// node is locked here, so turning selection on selects the unlocked first node and skips
		// it.
		NodeContext context = ScreenManager.CreateScreen(new GameObject("Holder").transform, World.Program("test_select",
			"0,NodeOne,0,0,0,NONE,NONE,NONE,",
			"1,NodeTwo,1,0.3,0,NONE,NONE,NONE,"));
		World.Frames(2);
		context.HasSelection = true;
		NodeImpl[] nodes = context.GetComponentsInChildren<NodeImpl>(true);
		Assert.True(nodes[0].Controller.Selected);
		Assert.False(nodes[1].Controller.Selected);
	}
}

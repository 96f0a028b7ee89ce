using UnityEngine;
using Xunit;

public class EditorTests
{
	const string screen = "MainCamera/IDE/Screen/";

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
		Assert.Equal(wave, alongY.Inputs[0]);

		World.Point(input.position);
		World.Tap(KeyCode.Mouse0);
		World.Frames(3);
		Assert.Null(alongY.Inputs[0]);

		Drag(wave.Find("ConnectorOut(Clone)"), Part("NodeTranslateObject(Clone)/GUINode(Clone)").GetChild(3));
		Assert.Equal(alongY.transform, Part("NodeTranslateObject(Clone)/GUINode(Clone)").GetComponent<NodeModel>().Inputs[1]);
		Drag(wave.Find("ConnectorOut(Clone)"), input);
		Assert.Equal(wave, alongY.Inputs[0]);
	}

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

		Click(Item(inventory, "NUMBERS"));
		Click(Item(inventory, "TWO"));
		World.Frames(60);
		Transform two = Part("NodeTwo(Clone)/GUINode(Clone)");
		Assert.Equal(5, context.GetComponentsInChildren<NodeImpl>().Length);

		Drag(two, context.GetComponent<NodeScreen>().Remover);
		Assert.Equal(4, context.GetComponentsInChildren<NodeImpl>().Length);

		World.Tap(KeyCode.Escape);
		World.Frames(150);
		Assert.False(ScreenManager.AnyActive());
		Assert.False(context.gameObject.activeSelf);
		Assert.False(GameManager.Instance.Paused);
	}

	static Transform Item(InventoryModel inventory, string text)
	{
		foreach (Transform item in inventory.Items)
			if (item.Find("Text").GetComponent<TextMesh>().text == text)
				return item;
		throw new Xunit.Sdk.XunitException("no item " + text);
	}

	static void Click(Transform item)
	{
		World.Frames(20);
		World.Point(item.position);
		World.Tap(KeyCode.Mouse0);
	}
}

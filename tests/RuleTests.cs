/*
 * Checks rules that span screens, the inventory and created copies. It covers one screen per
 * holder, generic sockets taking a linked type, scroll wrapping, and the ids, growth and removal
 * of objects made by a CreateObject node.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void AnObjectHasOneScreen()
	{
		World.Load(1);
		Transform holder = new GameObject("Holder").transform;
		ScreenManager.CreateScreen(holder, World.Program("test_one", "0,NodeOne,0,0,0,NONE,NONE,NONE,"));
		// A second CreateScreen on a holder that already has a screen throws ArgumentException.
		Assert.Throws<ArgumentException>(() => ScreenManager.CreateScreen(holder, "test_one"));
	}

	[Fact]
	public void AGenericSocketTakesTheTypeOfWhatItIsLinkedTo()
	{
		World.Load(1);
		NodeContext screen = ScreenManager.CreateScreen(new GameObject("Holder").transform, World.Program("test_types",
			"0,NodeOne,0,0,0,NONE,NONE,NONE,",
			"1,NodeTrue,0,0,0,NONE,NONE,NONE,",
			"2,NodeIf,0,0,0,1,0,NONE,"));
		World.Frames(2);
		NodeImpl node = screen.GetComponentsInChildren<NodeImpl>(true)[2];
		// NodeIf's second input and its output take the Number type from NodeOne. With NodeTrue as
		// the condition, NodeOne's 1 passes through.
		Assert.Equal("Number", node.Model.Input[1].Type);
		Assert.Equal("Number", node.Model.Output.Type);
		Assert.Equal(1f, node.Node.Value);
	}

	[Fact]
	public void InventoryScrollWrapsAroundItsList()
	{
		World.Load(1);
		InventoryModel inventory = IDEModel.Instance.activeInventory.GetComponent<InventoryModel>();
		int count = inventory.Items.Count;
		// Scrolling back from 0 wraps to the last index, count - 1, and scrolling forward from
		// there wraps to 0.
		Assert.Equal(count - 1, inventory.Scroll(-1));
		Assert.Equal(0, inventory.Scroll(1));
	}

	[Fact]
	public void ACreatedCopyGetsItsOwnIdGrowsAndShrinksAwayAfterItsNodeGoes()
	{
		World.Load(1);
		// A copy is made at most every 0.125 s of game time, counted from 0.
		while (Time.time <= 0.125f)
			World.Frames(1);
		Transform holder = new GameObject("Holder").transform;
		ScreenManager.CreateScreen(holder, World.Program("test_copy",
			"0,NodeOne,0,0,0,NONE,NONE,NONE,",
			"1,NodeFindObject,0,0,0,0,NONE,NONE,",
			"2,NodeTrue,0,0,0,NONE,NONE,NONE,",
			"3,NodeCreateObject,0,0,0,2,1,NONE,"));
		World.Frames(2);
		ProgrammableBullet copy = UnityEngine.Object.FindObjectOfType(typeof(ProgrammableBullet)) as ProgrammableBullet;
		// The copy starts below full height and grows. Its id is above ProjectPrefs' last unique
		// id, while id 1 still finds the scene's Object.
		Assert.True(copy.transform.localScale.y < 1f);
		Assert.True(copy.GetComponent<StaticId>().Id > ProjectPrefs.GetLastUniqueId());
		Assert.Same(GameObject.Find("Object").transform, ProgrammableValues.FindInstance(1).transform);

		// Removing the holder's screen ends the program. Forty frames later the copy is near full
		// height, 1.4 to 1.5. After 560 more frames it is destroyed, and Unity's overloaded ==
		// reports a destroyed object as null.
		ScreenManager.Instance.Remove(holder);
		World.Frames(40);
		Assert.InRange(copy.transform.localScale.y, 1.4f, 1.5f);
		World.Frames(560);
		Assert.True(copy == null);
	}

	[Fact]
	public void CopiesGrowToTheirSizeWithOrWithoutValuesOfTheirOwn()
	{
		World.Load(1);
		while (Time.time <= 0.125f)
			World.Frames(1);
		ScreenManager.CreateScreen(new GameObject("Holder").transform, World.Program("test_cube_copy",
			"0,NodeVectorOne,0,0,0,NONE,NONE,NONE,",
			"1,NodeCube,0,0,0,0,NONE,NONE,",
			"2,NodeTrue,0,0,0,NONE,NONE,NONE,",
			"3,NodeCreateObject,0,0,0,2,1,NONE,"));
		World.Frames(40);
		ProgrammableBullet copy = UnityEngine.Object.FindObjectOfType(typeof(ProgrammableBullet)) as ProgrammableBullet;
		// A copy built from a unit cube grows to about height 1 within 40 frames.
		Assert.InRange(copy.transform.localScale.y, 0.95f, 1f);

		// A crate assembled by hand, with no CreateObject node, also reaches height 1, showing
		// that growth does not depend on values set by a program.
		GameObject crate = GameObject.CreatePrimitive(PrimitiveType.Cube);
		crate.AddComponent<OnCollisionInfo>();
		crate.AddComponent<Rigidbody>().isKinematic = true;
		crate.AddComponent<ProgrammableValues>();
		crate.AddComponent<ProgrammableBullet>();
		World.Frames(40);
		Assert.InRange(crate.transform.localScale.y, 0.95f, 1f);
	}
}

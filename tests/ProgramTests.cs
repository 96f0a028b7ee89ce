/*
 * Writes node programs as text files through World.Program, applies them to the scene's Object or
 * to a new holder, and runs frames. It then checks node text, values, links and the object's
 * transform. Apply passes a program name to ApplyProgram and returns the resulting screen after
 * two frames. Nodes lists that screen's NodeImpl components, inactive ones included, in
 * program-line order, which the index-based asserts rely on.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgramTests
{
	static NodeImpl[] Nodes(NodeContext screen) { return screen.GetComponentsInChildren<NodeImpl>(true); }

	// How a value shows on a node's body.
	static string Shown(string value) { return "<SIZE=32>" + value + "</SIZE>"; }

	static NodeContext Apply(string program)
	{
		ProgrammableObject target = GameObject.Find("Object").GetComponent<ProgrammableObject>();
		target.ApplyProgram(program, null);
		World.Frames(2);
		return target.Screen;
	}

	[Fact]
	public void LoadBuildsNodesLocksAndLinksAndSaveWritesWhatLoadReads()
	{
		World.Load(1);
		// NONE marks an unlinked socket; here node 1 takes node 0 as its input 0.
		string name = World.Program("test_files",
			"0,NodeOne,1,-0.3,0.1,NONE,NONE,NONE,",
			"1,NodeNegative,0,0.2,-0.1,0,NONE,NONE,");
		NodeContext screen = ScreenManager.CreateScreen(new GameObject("Holder").transform, name);
		NodeImpl[] nodes = Nodes(screen);
		Assert.Equal(new[] { "NodeOne(Clone)", "NodeNegative(Clone)" }, nodes.Select(n => n.name));
		Assert.True(nodes[0].Controller.Locked);
		Assert.False(nodes[1].Controller.Locked);
		Assert.Equal(new Vector3(-0.3f, 0.1f, 0f), nodes[0].transform.localPosition);
		Assert.Equal(nodes[0].Model.transform, nodes[1].Model.Inputs[0]);
		// Zoom comes from the (0.4) in the header line that World.Program writes.
		Assert.Equal(0.4f, screen.GetComponent<NodeScreen>().Zoom, 3);
		// Negative of NodeOne's 1 gives -1.
		Assert.Equal(-1f, nodes[1].Node.Value);

		string saved = "test_files_saved";
		// Saving under a new name and reloading shows that locks, positions and links survive the
		// round trip.
		screen.Save(saved);
		NodeImpl[] again = Nodes(ScreenManager.CreateScreen(new GameObject("Holder").transform, saved));
		Assert.Equal(nodes.Select(n => n.name), again.Select(n => n.name));
		Assert.True(again[0].Controller.Locked);
		Assert.Equal(new Vector3(0.2f, -0.1f, 0f), again[1].transform.localPosition);
		Assert.Equal(again[0].Model.transform, again[1].Model.Inputs[0]);

		string file = Path.Combine(Application.dataPath, "Resources", "test_files_new.txt");
		// Deleting the file first proves that opening a screen for a program with no file writes a
		// new one.
		File.Delete(file);
		ScreenManager.CreateScreen(new GameObject("Holder").transform, "test_files_new");
		Assert.True(File.Exists(file));
	}

	[Fact]
	public void NumbersAndMathsFeedVectorsThatMoveTheMainObject()
	{
		World.Load(1);
		NodeImpl[] nodes = Nodes(Apply(World.Program("test_numbers",
			"0,NodeTwo,0,0,0,NONE,NONE,NONE,",
			"1,NodeFive,0,0,0,NONE,NONE,NONE,",
			"2,NodeAdd,0,0,0,0,1,NONE,",
			"3,NodeNumberToVector,0,0,0,2,NONE,NONE,",
			"4,NodeMainObject,0,0,0,NONE,NONE,NONE,",
			"5,NodeMoveObject,0,0,0,4,3,NONE,",
			"6,NodeDivide,0,0,0,0,1,NONE,",
			"7,NodePi,0,0,0,NONE,NONE,NONE,",
			"8,NodeScalarMultiply,0,0,0,3,6,NONE,",
			"9,NodeSin,0,0,0,0,NONE,NONE,")));
		World.Frames(60);
		// Adding two and five gives 7, followed by the output's type label in italics.
		Assert.Contains("ADD\n\n<SIZE=32>7</SIZE>\n\n<SIZE=32><I>NUMBER</I></SIZE>", nodes[2].Model.Text);
		// NumberToVector of 7 gives (7,7,7), shown one component per line.
		Assert.Contains(Shown("7") + "\n" + Shown("7"), nodes[3].Model.Text);
		// Shown values have one decimal place. Dividing 2 by 5 gives 0.4, pi gives 3.1, 0.4 times
		// (7,7,7) gives 2.8 per component, and sin 2 = 0.909 gives 0.9.
		Assert.Contains(Shown("0.4"), nodes[6].Model.Text);
		Assert.Contains(Shown("3.1"), nodes[7].Model.Text);
		Assert.Contains(Shown("2.8"), nodes[8].Model.Text);
		Assert.Contains(Shown("0.9"), nodes[9].Model.Text);
		// MoveObject of the main object by the (7,7,7) vector brings it to (7,7,7) within 60
		// frames.
		Assert.InRange(Vector3.Distance(GameObject.Find("Object").transform.position, new Vector3(7f, 7f, 7f)), 0f, 0.05f);
	}

	[Fact]
	public void LogicComparesAndGatesAndANullPassesDownstream()
	{
		World.Load(1);
		NodeImpl[] nodes = Nodes(Apply(World.Program("test_logic",
			"0,NodeTrue,0,0,0,NONE,NONE,NONE,",
			"1,NodeFalse,0,0,0,NONE,NONE,NONE,",
			"2,NodeAnd,0,0,0,0,1,NONE,",
			"3,NodeXor,0,0,0,0,1,NONE,",
			"4,NodeFive,0,0,0,NONE,NONE,NONE,",
			"5,NodeGreaterThan,0,0,0,4,4,NONE,",
			"6,NodeIf,0,0,0,3,4,NONE,",
			"7,NodeIf,0,0,0,2,4,NONE,",
			"8,NodeNumberToVector,0,0,0,7,NONE,NONE,",
			"9,NodeConditional,0,0,0,1,4,6,",
			"10,NodeNegative,0,0,0,NONE,NONE,NONE,")));
		World.Frames(30);
		// And of true and false is FALSE, Xor of them is TRUE, and 5 greater than 5 is FALSE.
		Assert.Contains(Shown("FALSE"), nodes[2].Model.Text);
		Assert.Contains(Shown("TRUE"), nodes[3].Model.Text);
		Assert.Contains(Shown("FALSE"), nodes[5].Model.Text);
		// Node 6 gets Xor's true and shows 5. Node 7 gets And's false and has no value, so the
		// vector built from it has none either and its value line is empty.
		Assert.Contains(Shown("5") + "\n\n<SIZE=32><I>NUMBER</I>", nodes[6].Model.Text);
		Assert.False(nodes[7].Node.HasValue);
		Assert.False(nodes[8].Node.HasValue);
		Assert.Contains("VECTOR\n\n<SIZE=32></SIZE>\n", nodes[8].Model.Text);
		// Both branches of the conditional carry 5, so its value is 5 whichever one the false
		// condition picks.
		Assert.Equal(5f, nodes[9].Node.Value);
		// A negative node with no input linked has no value.
		Assert.False(nodes[10].Node.HasValue);
	}

	[Fact]
	public void ObjectQueriesFindAndDescribeObjects()
	{
		World.Load(1);
		World.Frames(20);
		NodeImpl[] nodes = Nodes(Apply(World.Program("test_objects",
			"0,NodeMainObject,0,0,0,NONE,NONE,NONE,",
			"1,NodeId,0,0,0,0,NONE,NONE,",
			"2,NodeTwo,0,0,0,NONE,NONE,NONE,",
			"3,NodeFindObject,0,0,0,2,NONE,NONE,",
			"4,NodeObjectsEqual,0,0,0,0,3,NONE,",
			"5,NodeGetScale,0,0,0,3,NONE,NONE,",
			"6,NodeGetInitialPosition,0,0,0,0,NONE,NONE,",
			"7,NodeGrounded,0,0,0,NONE,NONE,NONE,",
			"8,NodeUsesPhysics,0,0,0,0,NONE,NONE,",
			"9,NodePlayer,0,0,0,NONE,NONE,NONE,",
			"10,NodeGetForward,0,0,0,9,NONE,NONE,")));
		World.Frames(3);
		// Id gives 1 for the main object. FindObject with 2 returns Platform, which is a different
		// object than the main one.
		Assert.Equal(1f, nodes[1].Node.Value);
		Assert.Equal(GameObject.Find("Platform").transform, nodes[3].Node.Value);
		Assert.Contains(Shown("PLATFORM"), nodes[3].Model.Text);
		Assert.Equal(false, nodes[4].Node.Value);
		Assert.Equal(Vector3.zero, nodes[5].Node.Value);
		// The main object's initial position is (0,1.25,6), the same point the transform test
		// below starts from and returns to.
		Assert.Equal(new Vector3(0f, 1.25f, 6f), nodes[6].Node.Value);
		Assert.Equal(true, nodes[7].Node.Value);
		Assert.Equal(false, nodes[8].Node.Value);
		Assert.Equal(Vector3.forward, nodes[10].Node.Value);
	}

	[Fact]
	public void ProgrammedObjectMovesScalesTurnsAndReturnsWhenTheProgramGoes()
	{
		World.Load(1);
		ProgrammableObject target = GameObject.Find("Object").GetComponent<ProgrammableObject>();
		Transform t = target.transform;
		Apply(World.Program("test_transform",
			"0,NodeMainObject,0,0,0,NONE,NONE,NONE,",
			"1,NodeTwentyAlongX,0,0,0,NONE,NONE,NONE,",
			"2,NodeTranslateObject,0,0,0,0,1,NONE,",
			"3,NodeTwo,0,0,0,NONE,NONE,NONE,",
			"4,NodeScaleObject,0,0,0,2,3,NONE,",
			"5,NodeNinety,0,0,0,NONE,NONE,NONE,",
			"6,NodeAlongY,0,0,0,5,NONE,NONE,",
			"7,NodeRotateObject,0,0,0,4,6,NONE,",
			"8,NodeDisableCollisions,0,0,0,7,NONE,NONE,"));
		World.Frames(60);
		// Twenty along x moves it from (0,1.25,6) to (20,1.25,6), and scaling by two takes
		// (1,1.5,1) to (2,3,2). Ninety about y turns it to 90 degrees, and DisableCollisions makes
		// its collider a trigger.
		Assert.InRange(Vector3.Distance(t.position, new Vector3(20f, 1.25f, 6f)), 0f, 0.05f);
		Assert.InRange(Vector3.Distance(t.localScale, new Vector3(2f, 3f, 2f)), 0f, 0.05f);
		Assert.InRange(t.eulerAngles.y, 89f, 91f);
		Assert.True(t.collider.isTrigger);

		// Removing the program brings position and scale back to their starting values and makes
		// the collider solid again within 60 frames.
		target.RemoveProgram();
		World.Frames(60);
		Assert.InRange(Vector3.Distance(t.position, new Vector3(0f, 1.25f, 6f)), 0f, 0.05f);
		Assert.InRange(Vector3.Distance(t.localScale, new Vector3(1f, 1.5f, 1f)), 0f, 0.05f);
		Assert.False(t.collider.isTrigger);

		Apply(World.Program("test_shrink",
			"0,NodeMainObject,0,0,0,NONE,NONE,NONE,",
			"1,NodeHalf,0,0,0,NONE,NONE,NONE,",
			"2,NodeScaleObject,0,0,0,0,1,NONE,"));
		World.Frames(60);
		Assert.InRange(Vector3.Distance(t.localScale, Vector3.one), 0f, 0.05f);
	}
}

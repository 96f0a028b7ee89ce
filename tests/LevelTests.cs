/*
 * Exercises portals and saved progress in level 1. It walks through a linked exit, steps the
 * level-select arrow and reaches the unlocker, checking portal links, player position and GameSave
 * values.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void WalkingThroughALinkedExitArrivesAtTheNextLevelAndSavesTheSpawn()
	{
		World.Load(1);
		World.Frames(10);
		// Level 0's exit is linked to level 1's entry before any walking, so arrival can be judged
		// by the player's position alone.
		Assert.Same(World.Find<Portal>("Levels/Level1/Entry0"), World.Find<Portal>("Levels/Level0/Exit0").other);

		World.Teleport(new Vector3(-8f, 1f, 9f));
		World.Hold(KeyCode.W, 25);
		Vector3 arrived = PlayerController.Instance.transform.position;
		Assert.InRange(arrived.x, 107f, 109f);
		Assert.InRange(arrived.z, -14f, -6f);
		Assert.Equal("Level1_Entry0", GameSave.Spawn.Value);
	}

	[Fact]
	public void LevelSelectArrowStepsToTheNextLevelAndWrapsBack()
	{
		World.Load(1);
		Portal select = World.Find<Portal>("LevelSelect/Exit0");
		World.Teleport(new Vector3(-12.6f, 1f, -10f));
		World.Frames(5);
		// Each tap moves the select portal's target on by one level: the first goes to level 1 and
		// its label mesh, the second back to level 0.
		World.Tap(KeyCode.Mouse0);
		Assert.Same(World.Find<Portal>("Levels/Level1/Entry0"), select.other);
		Assert.Same(GameFont.Instance.numbers[2], World.Find<MeshFilter>("LevelSelect/Label/1/Quad").sharedMesh);

		World.Frames(5);
		World.Tap(KeyCode.Mouse0);
		Assert.Same(World.Find<Portal>("Levels/Level0/Entry0"), select.other);
	}

	[Fact]
	public void UnlockerOpensTheSandbox()
	{
		World.Load(1);
		// Setting a spawn first lets the test show that the unlocker empties it while setting
		// Sandbox to 1.
		GameSave.Spawn.Value = "Level1_Entry0";
		World.Teleport(GameObject.Find("Unlocker").transform.position);
		Assert.Equal(1, GameSave.Sandbox.Value);
		Assert.Equal(string.Empty, GameSave.Spawn.Value);
	}
}

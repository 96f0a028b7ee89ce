/*
 * Checks the player controller in level 1 using held and tapped keys. It covers landing, walking,
 * jumping, mouse look with and without inversion, and both respawn paths.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void LandsWalksAndJumpsWhileGroundedFollows()
	{
		World.Load(1);
		World.Frames(30);
		Transform player = PlayerController.Instance.transform;
		PlayerMovement movement = PlayerController.Movement;
		// After 30 frames the body has landed, with its origin resting at a height of about 1.
		Assert.True(movement.isGrounded());
		Assert.InRange(player.position.y, 0.95f, 1.05f);

		World.Hold(KeyCode.W, 15);
		Assert.InRange(player.position.z, 1f, 5f);

		World.Tap(KeyCode.Space);
		World.Frames(5);
		Assert.False(movement.isGrounded());
		Assert.True(player.position.y > 2f);

		// 250 frames give the jump time to come down, so grounding is back at the same height.
		World.Frames(250);
		Assert.True(movement.isGrounded());
		Assert.InRange(player.position.y, 0.95f, 1.05f);
	}

	[Fact]
	public void MovingTheMouseUpLooksUpUnlessInverted()
	{
		World.Load(1);
		Transform head = PlayerController.Movement.Head;
		Input.SetAxis("Mouse Y", 1f);
		World.Frames(1);
		Input.SetAxis("Mouse Y", 0f);
		// Euler angles wrap into 0 to 360. An upward pitch therefore reads just below 360, and the
		// inverted downward pitch below reads just above 0.
		Assert.InRange(head.localEulerAngles.x, 275f, 359.9f);

		MainCamera.InvertMouse = true;
		Input.SetAxis("Mouse Y", 2f);
		World.Frames(1);
		Input.SetAxis("Mouse Y", 0f);
		Assert.InRange(head.localEulerAngles.x, 0.1f, 85f);
	}

	[Fact]
	public void FallingOffTheWorldRespawnsAtTheLastSafeSpot()
	{
		World.Load(1);
		World.Frames(20);
		World.Hold(KeyCode.W, 10);
		World.Frames(20);
		Transform player = PlayerController.Instance.transform;
		Vector3 safe = player.position;

		// Placing the player far off the level makes it fall and respawn within half a unit of the
		// last safe spot, facing forward.
		player.position = new Vector3(-300f, 5f, 0f);
		World.Frames(60);

		Assert.InRange(Vector3.Distance(player.position, safe), 0f, 0.5f);
		Assert.Equal(Vector3.forward, PlayerController.Movement.Body.forward);
	}

	[Fact]
	public void ReturnRespawnsAtTheSpawnPoint()
	{
		World.Load(1);
		World.Hold(KeyCode.D, 10);
		World.Frames(20);
		World.Tap(KeyCode.Return);
		World.Frames(40);
		Assert.InRange(Vector3.Distance(PlayerController.Instance.transform.position, new Vector3(0f, 1f, 0f)), 0f, 0.1f);
	}
}

/*
 * Checks the gun's program cycle in level 1. Teleporting onto the decrypter activates the gun with
 * example_gun, and firing from the start point scales the target to about 2. Teleporting onto the
 * encrypter deactivates the gun again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GunTests
{
	[Fact]
	public void DecrypterLoadsTheGunFiringRunsItOnTheHitObjectEncrypterWipesIt()
	{
		World.Load(1);
		World.Frames(20);
		ProgrammableGun gun = PlayerController.Instance.GetGun();
		Transform target = GameObject.Find("Object").transform;
		Assert.False(gun.IsActive);

		World.Teleport(GameObject.Find("Decrypter").transform.position);
		Assert.True(gun.IsActive);
		Assert.Equal("example_gun", gun.Program);

		World.Teleport(new Vector3(0f, 1f, 0f));
		World.Tap(KeyCode.Mouse0);
		World.Frames(40);
		Assert.InRange(target.localScale.x, 1.9f, 2.1f);

		// Clearing the played-event list first means the checks see only the sounds from the
		// encrypter visit, with encrypt present and decrypt absent.
		FMOD_StudioSystem.instance.Played.Clear();
		World.Teleport(GameObject.Find("Encrypter").transform.position);
		Assert.False(gun.IsActive);
		Assert.Contains(FMOD_StudioSystem.instance.Played, e => e.path == "event:/encrypt");
		Assert.DoesNotContain(FMOD_StudioSystem.instance.Played, e => e.path == "event:/decrypt");
	}
}

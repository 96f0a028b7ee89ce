/*
 * Reports whether the player is grounded, and gives false when no player exists.
 */
using System;
using UnityEngine;
public class GroundedImpl : NodeImpl {
	private static Func<bool> grounded = 
		() => PlayerController.Exists ? PlayerController.Movement.isGrounded() : false;
		
	public override void Begin () {
		Load (grounded);
	}
}

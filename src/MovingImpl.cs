/*
 * Reports whether the player is moving, and gives false when no player exists.
 */
using System;
using UnityEngine;
public class MovingImpl : NodeImpl {
	private static Func<bool> moving = 
		() => PlayerController.Exists ? PlayerController.Movement.isMoving() : false;
		
	public override void Begin () {
		Load (moving);
	}
}

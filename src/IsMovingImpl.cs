/*
 * Reports movement only for an object named "Player"; every other object gives false.
 */
using System;
using UnityEngine;
public class IsMovingImpl : NodeImpl {
	private static Func<Transform, bool> isMoving = 
		(o) => o.name == "Player" ? PlayerController.Movement.isMoving() : false;
		
	public override void Begin () {
		Load (isMoving);
	}
}

/*
 * Returns an object's right direction, but for an object named "Player" it uses the movement
 * body's right instead.
 */
using System;
using UnityEngine;
public class GetRightImpl : NodeImpl {
	private static Func<Transform, Vector3> getRight = 
		(o) => { 
			var target = o.name == "Player" ? PlayerController.Movement.Body : o;
			return target.right; 
		};
	
	public override void Begin () {
		Load (getRight);
	}
}

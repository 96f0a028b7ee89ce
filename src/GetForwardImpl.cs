/*
 * Returns an object's forward direction, but for an object named "Player" it uses the movement
 * body's forward instead.
 */
using System;
using UnityEngine;

public class GetForwardImpl : NodeImpl {	
	private static Func<Transform, Vector3> getForward = 
		(o) => { 
			var target = o.name == "Player" ? PlayerController.Movement.Body : o;
			return target.forward; 
		};
	
	public override void Begin () {
		Load (getForward);
	}
}

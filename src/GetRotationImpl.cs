/*
 * Returns an object's world rotation as Euler angles in degrees.
 */
using System;
using UnityEngine;
public class GetRotationImpl : NodeImpl {
	private static Func<Transform, Vector3> getRotation = 
		(o) => o.eulerAngles;
	
	public override void Begin () {
		Load (getRotation);
	}
}

/*
 * Sets an object's target position to the given vector and returns the object. An object named
 * "Player" is also moved there at once. Objects without ProgrammableValues are left untouched.
 */
using System;
using UnityEngine;
public class MoveObjectImpl : NodeImpl {	
	private static Func<Transform, Vector3, Transform> moveObject = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null) {
				pv.TargetPosition = x;
				if (pv.name == "Player")
					o.position = x;
			}
			return o;
		};
	
	public override void Begin () {
		Load (moveObject);
	}
}

/*
 * Sets the target rotation to the initial rotation plus the given Euler offset, so calling again
 * with the same offset does not add up.
 */
using System;
using UnityEngine;
public class RotateObjectImpl : NodeImpl {
	private static Func<Transform, Vector3, Transform> rotateObject = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				pv.TargetRotation = pv.InitialRotation + x;
			return o;
		};
	
	public override void Begin () {
		Load (rotateObject);
	}
}

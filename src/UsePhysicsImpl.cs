/*
 * Sets the UsePhysics flag to the input and returns the object; objects without ProgrammableValues
 * pass through unchanged.
 */
using System;
using UnityEngine;
public class UsePhysicsImpl : NodeImpl {
	private static Func<Transform, bool, Transform> usePhysics = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				pv.UsePhysics = x;
			return o; 
		};
	
	public override void Begin () {
		Load (usePhysics);
	}
}

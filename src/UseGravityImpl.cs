/*
 * Sets the UseGravity flag to the input and returns the object; objects without ProgrammableValues
 * pass through unchanged.
 */
using System;
using UnityEngine;
public class UseGravityImpl : NodeImpl {
	private static Func<Transform, bool, Transform> useGravity = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				pv.UseGravity = x;
			return o; 
		};
		
	public override void Begin () {
		Load (useGravity);
	}
}

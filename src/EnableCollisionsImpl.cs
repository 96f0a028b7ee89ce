/*
 * Clears the trigger flag on an object's ProgrammableValues and returns the same object; objects
 * without that component pass through unchanged.
 */
using System;
using UnityEngine;
public class EnableCollisionsImpl : NodeImpl {	
	private static Func<Transform, Transform> enableCollisions = 
		(o) => { 
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				pv.TargetTrigger = false;
			return o; 
		};
		
	public override void Begin () {
		Load (enableCollisions);
	}
}

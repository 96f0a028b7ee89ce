/*
 * Sets an object's trigger flag to the opposite of the input, so true turns collisions on, and
 * returns the object.
 */
using System;
using UnityEngine;
public class UseCollisionsImpl : NodeImpl {
	private static Func<Transform, bool, Transform> useCollisions = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				pv.TargetTrigger = !x;
			return o; 
		};
		
	public override void Begin () {
		Load (useCollisions);
	}
}

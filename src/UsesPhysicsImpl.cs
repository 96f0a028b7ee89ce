/*
 * Returns an object's UsePhysics flag, or false when it has no ProgrammableValues.
 */
using System;
using UnityEngine;
public class UsesPhysicsImpl : NodeImpl {
	private static Func<Transform, bool> usesPhysics = 
		(o) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				return pv.UsePhysics;
			return false; 
		};
	
	public override void Begin () {
		Load (usesPhysics);
	}
}

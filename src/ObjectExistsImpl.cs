/*
 * Reports the object's own active flag, activeSelf, which ignores whether its parents are active.
 */
using System;
using UnityEngine;
public class ObjectExistsImpl : NodeImpl {
	private static Func<Transform, bool> objectExists = 
		(o) => o.gameObject.activeSelf;
	
	public override void Begin () {
		Load (objectExists);
	}
}

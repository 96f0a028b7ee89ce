/*
 * Returns the Id of an object's StaticId component, or -1 when the object has no StaticId.
 */
using System;
using UnityEngine;
public class IdImpl : NodeImpl {
	private static Func<Transform, float> getId = 
		(o) => {
			var staticId = o.GetComponent<StaticId>();
			return staticId != null ? staticId.Id : -1f;
		};
		
	public override void Begin () {
		Load (getId);
	}
}

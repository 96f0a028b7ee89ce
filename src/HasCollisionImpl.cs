/*
 * Returns the Has flag of an object's OnCollisionInfo, or false when that component is absent.
 */
using System;
using UnityEngine;
public class HasCollisionImpl : NodeImpl {
	private static Func<Transform, bool> hasCollision = 
		(o) => {
			var component = o.GetComponent<OnCollisionInfo>();
			return component != null ? component.Has : false; 
		};
	
	public override void Begin () {
		Load (hasCollision);
	}
}

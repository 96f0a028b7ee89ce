/*
 * Returns an object's world-space position.
 */
using System;
using UnityEngine;
public class GetPositionImpl : NodeImpl {
	private static Func<Transform, Vector3> getPosition = 
		(o) => o.position;
	
	public override void Begin () {
		Load (getPosition);
	}
}

/*
 * Returns an object's world-space position.
 */
using System;
using UnityEngine;
public class PositionImpl : NodeImpl {
	private static Func<Transform, Vector3> position = 
		(o) => o.position;
	
	public override void Begin () {
		Load (position);
	}
}

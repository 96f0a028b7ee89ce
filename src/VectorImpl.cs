/*
 * Builds a vector from three numbers, taken in x, y, z order.
 */
using System;
using UnityEngine;
public class VectorImpl : NodeImpl {
	private static Func<float, float, float, Vector3> makeVector = 
		(x, y, z) => new Vector3 (x, y, z);
		
	public override void Begin () {
		Load (makeVector);
	}
}

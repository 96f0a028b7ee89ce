/*
 * Subtracts the number from each component of the vector, so (3,3,3) minus 1 gives (2,2,2).
 */
using System;
using UnityEngine;
public class ScalarSubtractImpl : NodeImpl {
	private static Func<Vector3, float, Vector3> scalarSubtract = 
		(v, x) => v - Vector3.one * x;
		
	public override void Begin () {
		Load (scalarSubtract);
	}
}

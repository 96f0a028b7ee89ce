/*
 * Adds the number to each component of the vector, so (1,2,3) plus 1 gives (4 fewer) (2,3,4).
 */
using System;
using UnityEngine;
public class ScalarAddImpl : NodeImpl {
	private static Func<Vector3, float, Vector3> scalarAdd = 
		(v, x) => v + Vector3.one * x;
	
	public override void Begin () {
		Load (scalarAdd);
	}
}

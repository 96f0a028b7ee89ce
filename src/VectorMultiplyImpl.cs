/*
 * Multiplies two vectors component by component, so (1,2,3) and (2,2,0) give (2,4,0).
 */
using System;
using UnityEngine;
public class VectorMultiplyImpl : NodeImpl {	
	private static Func<Vector3, Vector3, Vector3> vectorMultiply = 
		(x, y) => Vector3.Scale (x, y);
		
	public override void Begin () {
		Load (vectorMultiply);
	}
}

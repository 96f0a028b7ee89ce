/*
 * Multiplies each component by the number; scaling by the uniform vector (x,x,x) is the same as v
 * times x.
 */
using System;
using UnityEngine;
public class ScalarMultiplyImpl : NodeImpl {	
	private static Func<Vector3, float, Vector3> scalarMultiply = 
		(v, x) => Vector3.Scale (v, Vector3.one * x);
		
	public override void Begin () {
		Load (scalarMultiply);
	}
}

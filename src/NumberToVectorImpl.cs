/*
 * Builds a vector with all three components equal to the input, so 2 gives (2,2,2).
 */
using System;
using UnityEngine;
public class NumberToVectorImpl : NodeImpl {
	private static Func<float, Vector3> numberToVector = 
		(x) => Vector3.one * x;
	
	public override void Begin () {
		Load (numberToVector);
	}
}

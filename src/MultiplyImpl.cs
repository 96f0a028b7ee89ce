/*
 * Passes float multiplication of the two inputs to Load.
 */
using System;
using UnityEngine;
public class MultiplyImpl : NodeImpl {	
	private static Func<float, float, float> multiply = 
		(x, y) => x * y;
		
	public override void Begin () {
		Load (multiply);
	}
}

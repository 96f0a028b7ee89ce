/*
 * Passes float subtraction, x minus y, to Load.
 */
using System;
using UnityEngine;
public class SubtractImpl : NodeImpl {	
	private static Func<float, float, float> subtract = 
		(x, y) => x - y;
	
	public override void Begin () {
		Load (subtract);
	}
}

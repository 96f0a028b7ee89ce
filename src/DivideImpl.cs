/*
 * Passes a float division delegate to Load; dividing by zero gives infinity or NaN rather than
 * throwing.
 */
using System;
using UnityEngine;
public class DivideImpl : NodeImpl {	
	private static Func<float, float, float> divide = 
		(x, y) => x / y;
	
	public override void Begin () {
		Load (divide);
	}
}

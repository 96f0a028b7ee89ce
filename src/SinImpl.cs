/*
 * Returns the sine of the input, taken in radians.
 */
using System;
using UnityEngine;
public class SinImpl : NodeImpl {
	private static Func<float, float> sin = 
		(x) => Mathf.Sin (x);
		
	public override void Begin () {
		Load (sin);
	}
}

/*
 * Passes the larger of two floats, via Mathf.Max, to Load.
 */
using System;
using UnityEngine;
public class MaxImpl : NodeImpl {
	private static Func<float, float, float> max = 
		(x, y) => Mathf.Max (x, y);
		
	public override void Begin () {
		Load (max);
	}
}

/*
 * Passes the smaller of two floats, via Mathf.Min, to Load.
 */
using System;
using UnityEngine;
public class MinImpl : NodeImpl {	
	private static Func<float, float, float> min = 
		(x, y) => Mathf.Min (x, y);
		
	public override void Begin () {
		Load (min);
	}
}

/*
 * Passes exact float equality to Load, so values that differ only by rounding compare unequal.
 */
using System;
using UnityEngine;
public class EqualImpl : NodeImpl {	
	private static Func<float, float, bool> equal = 
		(x, y) => x == y;
		
	public override void Begin () {
		Load (equal);
	}
}

/*
 * Passes component-wise addition of two vectors to Load.
 */
using System;
using UnityEngine;
public class VectorAddImpl : NodeImpl {	
	private static Func<Vector3, Vector3, Vector3> vectorAdd = 
		(x, y) => x + y;
	
	public override void Begin () {
		Load (vectorAdd);
	}
}

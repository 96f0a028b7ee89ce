/*
 * Passes logical OR of the two bool inputs to Load.
 */
using System;
using UnityEngine;
public class OrImpl : NodeImpl {
	private static Func<bool, bool, bool> either = 
		(x, y) => x || y;
		
	public override void Begin () {
		Load (either);
	}
}

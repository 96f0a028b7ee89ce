/*
 * Passes logical negation of the bool input to Load.
 */
using System;
using UnityEngine;
public class NotImpl : NodeImpl {
	private static Func<bool, bool> invert = 
		(x) => !x;
		
	public override void Begin () {
		Load (invert);
	}
}

/*
 * Passes a delegate that returns the negation of the input to Load.
 */
using System;
using UnityEngine;
public class NegativeImpl : NodeImpl {
	private static Func<float, float> negate = 
		(x) => -x;
		
	public override void Begin () {
		Load (negate);
	}
}

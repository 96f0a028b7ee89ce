/*
 * Passes strict float less-than to Load, so equal inputs give false.
 */
using System;
using UnityEngine;
public class LessThanImpl : NodeImpl {
	private static Func<float, float, bool> lessThan = 
		(x, y) => x < y;
	
	public override void Begin () {
		Load (lessThan);
	}
}

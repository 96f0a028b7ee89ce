/*
 * Passes strict float greater-than to Load, so equal inputs give false.
 */
using System;
using UnityEngine;
public class GreaterThanImpl : NodeImpl {
	private static Func<float, float, bool> greaterThan = 
		(x, y) => x > y;
		
	public override void Begin () {
		Load (greaterThan);
	}
}

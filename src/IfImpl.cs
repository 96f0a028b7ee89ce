/*
 * Passes the object through when the condition is true, and returns null otherwise.
 */
using System;
using UnityEngine;
public class IfImpl : NodeImpl {
	private static Func<bool, object, object> ifThen = 
		(x, o) => x ? o : null;
		
	public override void Begin () {
		Load (ifThen);
	}
}

/*
 * Finds a ProgrammableValues instance by id and returns its transform, or null; the float id is
 * truncated to int, so 3.9 looks up 3.
 */
using System;
using UnityEngine;
public class FindObjectImpl : NodeImpl {	
	private static Func<float, Transform> findObject = 
		(x) => {
		var pv = ProgrammableValues.FindInstance ((int)x);
		return pv != null ? pv.transform : null;
		};
	
	public override void Begin () {
		Load (findObject);
	}
}

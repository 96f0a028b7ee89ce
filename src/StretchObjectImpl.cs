/*
 * Sets the target scale to the initial scale plus the given vector, so each call replaces the
 * offset instead of adding to it.
 */
using System;
using UnityEngine;
public class StretchObjectImpl : NodeImpl {
	private static Func<Transform, Vector3, Transform> stretchObject = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null) 
				pv.TargetScale = pv.InitialScale + x;
			return o;
		};
		
	public override void Begin () {
		Load (stretchObject);
	}
}

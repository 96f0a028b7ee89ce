/*
 * Sets the target scale to the initial scale times the factor, so (1,2,1) times 2 gives (2,4,2)
 * and repeated calls never compound.
 */
using System;
using UnityEngine;
public class ScaleObjectImpl : NodeImpl {
	private static Func<Transform, float, Transform> scaleObject = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null) 
				pv.TargetScale = pv.InitialScale * x;
			return o;
		};
		
	public override void Begin () {
		Load (scaleObject);
	}
}

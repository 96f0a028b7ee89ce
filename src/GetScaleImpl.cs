/*
 * Returns the change in scale from the initial value: an initial (1,1,1) and a target (3,1,1) give
 * (2,0,0). Without ProgrammableValues it returns the local scale.
 */
using System;
using UnityEngine;
public class GetScaleImpl : NodeImpl {
	private static Func<Transform, Vector3> getScale = 
		(o) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null)
				return pv.TargetScale - pv.InitialScale;
			return o.localScale;
		};
		
	public override void Begin () {
		Load (getScale);
	}
}

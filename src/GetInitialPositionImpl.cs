/*
 * Returns the initial position stored on an object's ProgrammableValues, or the zero vector when
 * that component is absent.
 */
using System;
using UnityEngine;
public class GetInitialPositionImpl : NodeImpl {
	private static Func<Transform, Vector3> getInitialPosition = 
		(o) => { 
			var pv = o.GetComponent<ProgrammableValues>();
			return pv != null ? pv.InitialPosition : Vector3.zero;
		};
	
	public override void Begin () {
		Load (getInitialPosition);
	}
}

/*
 * Returns the static Hit transform only when it has ProgrammableValues, and marks it HitByRaycast
 * as a side effect of every such read. Otherwise it returns null. Hit is a public static property
 * that this class only reads.
 */
using System;
using UnityEngine;
public class HitObjectImpl : NodeImpl {
	private static Func<Transform> hitObject =
		() => {
			if (Hit != null) {
				var pv = Hit.GetComponent<ProgrammableValues> ();
				if (pv != null) {
					pv.HitByRaycast = true;
					return Hit;
				}
			}
			return null;
		};
	
	public static Transform Hit {
		get;
		set;
	}
	
	public override void Begin () {
		Load (hitObject);
	}
}

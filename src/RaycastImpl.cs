/*
 * Casts a ray of unlimited length from p along d and returns the transform of the closest hit
 * collider only if it has ProgrammableValues. If the closest hit lacks that component, the result
 * is null, even when a farther object has it.
 */
using System;
using UnityEngine;
public class RaycastImpl : NodeImpl {
	private static Func<Vector3, Vector3, Transform> raycast = 
		(p, d) => {
			RaycastHit hit;
			if (Physics.Raycast (p, d, out hit, float.PositiveInfinity)) {
				var pv = hit.collider.GetComponent<ProgrammableValues>();
				if (pv != null) {
					return hit.collider.transform;
				}
			}
			return null;
		};
	
	public override void Begin () {
		Load (raycast);
	}
}

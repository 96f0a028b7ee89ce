/*
 * Passes Vector3.one, (1,1,1), to Load when Begin runs.
 */
using UnityEngine;
public class VectorOneImpl : NodeImpl {	
	public override void Begin () {
		Load (Vector3.one);
	}
}

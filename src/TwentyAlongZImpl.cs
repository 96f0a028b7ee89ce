/*
 * Passes the vector (0,0,20) to Load when Begin runs.
 */
using UnityEngine;
public class TwentyAlongZImpl : NodeImpl {
	public override void Begin () {
		Load (Vector3.forward * 20f);
	}
}

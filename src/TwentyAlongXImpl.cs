/*
 * Passes the vector (20,0,0) to Load when Begin runs.
 */
using UnityEngine;
public class TwentyAlongXImpl : NodeImpl {	
	public override void Begin () {
		Load (Vector3.right * 20f);
	}
}

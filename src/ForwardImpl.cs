/*
 * Passes the unit vector Vector3.forward, (0,0,1), to Load.
 */
using UnityEngine;
public class ForwardImpl : NodeImpl {	
	public override void Begin () {
		Load (Vector3.forward);
	}
}

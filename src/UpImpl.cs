/*
 * Passes the unit vector Vector3.up, (0,1,0), to Load.
 */
using UnityEngine;
public class UpImpl : NodeImpl {	
	public override void Begin () {
		Load (Vector3.up);
	}
}

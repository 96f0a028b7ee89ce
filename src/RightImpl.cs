/*
 * Passes the unit vector Vector3.right, (1,0,0), to Load.
 */
using UnityEngine;
public class RightImpl : NodeImpl {
	public override void Begin () {
		Load (Vector3.right);
	}
}

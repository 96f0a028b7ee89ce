/*
 * Passes the constant float 10 to Load when Begin runs.
 */
using UnityEngine;
public class TenImpl : NodeImpl {	
	public override void Begin () {
		Load (10f);
	}
}

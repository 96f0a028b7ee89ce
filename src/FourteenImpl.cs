/*
 * Passes the constant float 14 to Load when Begin runs.
 */
using UnityEngine;
public class FourteenImpl : NodeImpl {	
	public override void Begin () {
		Load (14f);
	}
}

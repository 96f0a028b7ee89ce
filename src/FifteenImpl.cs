/*
 * Passes the constant float 15 to Load when Begin runs.
 */
using UnityEngine;
public class FifteenImpl : NodeImpl {	
	public override void Begin () {
		Load (15f);
	}
}

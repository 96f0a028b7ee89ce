/*
 * Passes the constant float 5 to Load when Begin runs.
 */
using UnityEngine;
public class FiveImpl : NodeImpl {	
	public override void Begin () {
		Load (5f);
	}
}

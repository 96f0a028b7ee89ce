/*
 * Passes the constant float 2 to Load when Begin runs.
 */
using UnityEngine;
public class TwoImpl : NodeImpl {	
	public override void Begin () {
		Load (2f);
	}
}

/*
 * Passes the constant float 9 to Load when Begin runs.
 */
using UnityEngine;
public class NineImpl : NodeImpl {		
	public override void Begin () {
		Load (9f);
	}
}

/*
 * Passes the constant float 90 to Load when Begin runs.
 */
using UnityEngine;
public class NinetyImpl : NodeImpl {		
	public override void Begin () {
		Load (90f);
	}
}

/*
 * Passes the constant float 40 to Load when Begin runs.
 */
using UnityEngine;
public class FortyImpl : NodeImpl {		
	public override void Begin () {
		Load (40f);
	}
}

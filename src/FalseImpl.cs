/*
 * Passes the constant false to Load when Begin runs.
 */
using UnityEngine;
public class FalseImpl : NodeImpl {		
	public override void Begin () {
		Load (false);
	}
}

/*
 * Passes the constant float 1 to Load when Begin runs.
 */
using UnityEngine;
public class OneImpl : NodeImpl {
	public override void Begin () {
		Load (1f);
	}
}

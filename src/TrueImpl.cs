/*
 * Passes the constant true to Load when Begin runs.
 */
using UnityEngine;
public class TrueImpl : NodeImpl {
	public override void Begin () {
		Load (true);
	}
}

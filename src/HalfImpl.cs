/*
 * Passes the constant float 0.5 to Load when Begin runs.
 */
using UnityEngine;
public class HalfImpl : NodeImpl {	
	public override void Begin () {
		Load (0.5f);
	}
}

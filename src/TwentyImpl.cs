/*
 * Passes the constant float 20 to Load when Begin runs.
 */
using UnityEngine;
public class TwentyImpl : NodeImpl {		
	public override void Begin () {
		Load (20f);
	}
}

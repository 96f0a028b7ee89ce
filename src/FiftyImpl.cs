/*
 * Passes the constant float 50 to Load when Begin runs.
 */
using UnityEngine;
public class FiftyImpl : NodeImpl {		
	public override void Begin () {
		Load (50f);
	}
}

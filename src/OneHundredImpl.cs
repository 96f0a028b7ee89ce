/*
 * Passes the constant float 100 to Load when Begin runs.
 */
using UnityEngine;
public class OneHundredImpl : NodeImpl {		
	public override void Begin () {
		Load (100f);
	}
}

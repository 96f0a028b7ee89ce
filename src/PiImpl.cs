/*
 * Passes Mathf.PI to Load when Begin runs.
 */
using UnityEngine;
public class PiImpl : NodeImpl {	
	public override void Begin () {
		Load (Mathf.PI);
	}
}

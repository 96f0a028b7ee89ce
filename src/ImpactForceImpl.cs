/*
 * Returns the main object's impact force from its OnCollisionInfo, which is looked up once in
 * Begin; gives 0 when that component is absent.
 */
using UnityEngine;
public class ImpactForceImpl : NodeImpl {
	private OnCollisionInfo info;
	
	public override void Begin () {
		info = Factory.MainObject.GetComponent<OnCollisionInfo> ();
		Load (() => info != null ? info.Force : 0f);
	}
}

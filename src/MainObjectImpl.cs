/*
 * Passes the factory's main object, as it is when Begin runs, to Load.
 */
using UnityEngine;
public class MainObjectImpl : NodeImpl {	
	public override void Begin () {
		Load (Factory.MainObject);
	}
}

/*
 * Passes the player's transform, read once when Begin runs, to Load.
 */
using UnityEngine;
public class PlayerImpl : NodeImpl {	
	public override void Begin () {
		Load (PlayerController.Instance.transform);
	}
}

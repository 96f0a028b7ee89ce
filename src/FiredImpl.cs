/*
 * Reports whether the player's gun was fired, and gives false when no player exists.
 */
using System;
using UnityEngine;
public class FiredImpl : NodeImpl {	
	private static Func<bool> fired = 
		() => PlayerController.Exists ? PlayerController.Instance.GetGun().WasFired() : false;
	
	public override void Begin () {
		Load (fired);
	}
}

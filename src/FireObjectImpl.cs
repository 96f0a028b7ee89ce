/*
 * Spawns a copy of the input object when the bool input is true and more than 0.125 seconds have
 * passed since the last spawn. Each copy gets a ProgrammableBullet and a force of 100 along the
 * forward direction of the main object, which is captured once in Begin.
 */
using System;
using UnityEngine;
public class FireObjectImpl : NodeImpl {
	private const float delay = 0.125f;
	private Transform main;
	private Transform inst;
	private float timeOfLastUse;
	
	public override void Begin () {
		main = Factory.MainObject;
		Load (new Func<bool, Transform, Transform> ((x, o) => {
			// The cooldown check is strict, and timeOfLastUse starts at 0, so nothing fires before
			// 0.125 seconds of game time.
			if (x && timeOfLastUse + delay < Time.time) {
				// Finishing the previous copy before spawning keeps at most one bullet alive per
				// node.
				if (inst != null)
					inst.GetComponent<ProgrammableBullet>().Finish();
				inst = Instantiate (o, o.position, o.rotation) as Transform;
				inst.name = "Object";
				inst.gameObject.AddComponent<ProgrammableBullet>();
				inst.gameObject.SetActive(true);
				var pv = inst.GetComponent<ProgrammableValues>();
				if (pv != null) {
					pv.TargetForce = main.forward * 100f;
				}
				timeOfLastUse = Time.time;
			}
			// Returns the latest copy even when nothing fired this call, so it is null until the
			// first shot.
			return inst;
		}));
	}
	
	/// <summary>
	/// Finishes any outstanding copy when this node is destroyed.
	/// </summary>
	private void OnDestroy() {
		if (inst!= null)
			inst.GetComponent<ProgrammableBullet>().Finish();
	}
}

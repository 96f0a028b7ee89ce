/*
 * Sets the target position to the initial position plus the offset, after the offset passes
 * through MakeValid with 10000. An object named "Player" is also shifted by that offset on every
 * call, so its moves build up.
 */
using System;
using UnityEngine;
public class TranslateObjectImpl : NodeImpl {
	private static Func<Transform, Vector3, Transform> translateObject = 
		(o, x) => {
			var pv = o.GetComponent<ProgrammableValues>();
			if (pv != null) {
				var delta = x.MakeValid(10000f);
				pv.TargetPosition = pv.InitialPosition + delta;
				if (o.name == "Player")
					o.position += delta;
			}
			return o;
		};
		
	public override void Begin () {
		Load (translateObject);
	}
}

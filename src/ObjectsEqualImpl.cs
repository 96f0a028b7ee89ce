/*
 * Reports whether the two inputs are the same transform, using Unity's equality operator.
 */
using System;
using UnityEngine;
public class ObjectsEqualImpl : NodeImpl {
	private static Func<Transform, Transform, bool> objectsEqual = 
		(x, y) => x == y;
		
	public override void Begin () {
		Load (objectsEqual);
	}
}

/*
 * Returns the game time in seconds at the moment of evaluation.
 */
using System;
using UnityEngine;
public class TimeImpl : NodeImpl {
	private static Func<float> currentTime = 
		() => Time.time;
	
	public override void Begin () {
		Load (currentTime);
	}
}

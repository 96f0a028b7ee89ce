/*
 * Moves an object back and forth by setting ProgrammableValues.TargetPosition to InitialPosition
 * plus a fraction of offset each physics step. The fraction comes from either a sawtooth (Frac) or
 * a sine wave mapped to 0..1.
 */
using UnityEngine;
using System;

public class MoveObject: MonoBehaviour {

    [Range(0.0f, 2.0f)]
	public float speed = 1.0f;
	public Vector3 offset = Vector3.zero;
	public bool useFrac;

	ProgrammableValues values;

	Func<float, float> funcOfTime;

	void Awake() {
		// The curve is picked once in Awake, so changing useFrac afterwards has no effect.
		if(useFrac) {
			funcOfTime = MathfExt.Frac;
		} else {
			// Maps sin from -1..1 to 0..1, giving a full cycle every 2π / speed seconds.
			funcOfTime = x => (Mathf.Sin(x) + 1.0f) * 0.5f;
		}
	}

	void Start() {
		values = GetComponent<ProgrammableValues>();
	}

	void FixedUpdate() {
		var frac = funcOfTime(Time.time * speed);
		values.TargetPosition = values.InitialPosition + Vector3.Lerp(Vector3.zero, offset, frac);
	}

}

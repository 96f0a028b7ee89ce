/*
 * Runs a conveyor of seven kinematic cubes that slide along +x and respawn at the start. Each
 * physics step it moves every cube 0.1 units and grows recycled cubes back to full size. It also
 * copies each cube's ProgrammableValues.TargetTrigger onto its collider, playing a sound when
 * solidity changes. Trigger cubes fade toward half opacity.
 */
using UnityEngine;

public class PlatformMachine : MonoBehaviour {

	public Material material;
	public bool triggerByDefault;

	ProgrammableValues[] platforms;

	readonly Vector3 scale = new Vector3(5.0f, 1.0f, 5.0f);

	void Start() {
		platforms = new ProgrammableValues[7];
		for(var i = 0; i < platforms.Length; ++i) {
			var pTrans = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
			pTrans.parent = transform;
			pTrans.name = "Cube";
			platforms[i] = pTrans.gameObject.AddComponent<ProgrammableValues>();
			pTrans.renderer.material = material;
			// Cubes start 7.5 apart, from x = -25 for cube 0 to x = 20 for cube 6.
			pTrans.localPosition = -25.0f * Vector3.right + 7.5f * i * Vector3.right;
			pTrans.localScale = scale;
			pTrans.gameObject.AddComponent<Rigidbody>();
			pTrans.rigidbody.isKinematic = true;
			pTrans.collider.isTrigger = triggerByDefault;
		}
	}

	void FixedUpdate() {
		for(var i = 0; i < platforms.Length; ++i) {
			var p = platforms[i];
			var trans = p.transform;
			// At x >= 27.5 a cube returns to -25 at zero scale with its default trigger state and
			// a white tint. At 0.1 per step, cube 6 reaches this point after 75 steps.
			if(trans.localPosition.x >= 27.5f) {
				trans.localPosition = Vector3.right * -25.0f;
				trans.localScale = Vector3.zero;
				p.TargetTrigger = triggerByDefault;
				trans.collider.isTrigger = triggerByDefault;
				trans.renderer.material.color = Color.white;
			}
			// Moves 20% of the remaining way to full size each step, so a recycled cube grows back
			// smoothly.
			trans.SetLocalScale(Vector3.Lerp(trans.localScale, scale, 0.2f));
			trans.SetLocalPosition(trans.localPosition + Vector3.right * 0.1f);
			// The collider still holds last step's state here, so these checks catch the change:
			// becoming a trigger plays the disable sound, and becoming solid plays the enable
			// sound.
			if(!trans.collider.isTrigger && p.TargetTrigger) {
				AudioManager.Instance.disableCollisions.Play3d(trans.collider, 1.0f);
			}
			if(trans.collider.isTrigger && !p.TargetTrigger) {
				AudioManager.Instance.enableCollisions.Play3d(trans.collider, 1.0f);
			}
			trans.collider.isTrigger = p.TargetTrigger;
			var color = trans.renderer.material.color;
			// Alpha moves 20% of the way toward 0.5 for trigger cubes and 1.0 for solid ones; the
			// material is written only when the color actually changed.
			color.a = Mathf.Lerp(color.a, trans.collider.isTrigger ? 0.5f : 1.0f, 0.2f);
			if(trans.renderer.material.color != color) {
				trans.renderer.material.color = color;
			}
		}
	}

}

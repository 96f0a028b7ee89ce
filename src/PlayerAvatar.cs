/*
 * Keeps the LowerBody child turned like the movement body and placed 1.25 units below the parent
 * along its own up axis. Besides the normal LateUpdate, it repeats this from the view camera's
 * AfterPreCullEvt. Start therefore needs MainCamera.Instance to exist.
 */
using UnityEngine;

public class PlayerAvatar : MonoBehaviour {

	Transform body;
	PreCull preCull;

	void Awake() {
		body = transform.FindChild("LowerBody");
	}

	void Start() {
		preCull = MainCamera.Instance.View.GetComponent<PreCull>();
		preCull.AfterPreCullEvt += LateUpdate;
	}

	/// <summary>
	/// Unsubscribes so the camera's event no longer calls into a destroyed avatar.
	/// </summary>
	void OnDestroy() {
		if(preCull != null)
			preCull.AfterPreCullEvt -= LateUpdate;
	}

	void LateUpdate() {
		body.rotation = PlayerController.Movement.Body.rotation;
		body.position = transform.parent.position - body.up * 1.25f;
	}

}

/*
 * In Begin, creates one inactive platform copy from the "ScriptPlatform" resource, scaled to 5 by
 * 1 by 5 and given the shared object mesh. On each evaluation the platform is placed ahead of the
 * main object, snapped to a grid, and returned. When the main object is named "Gun", the platform
 * is also added to the gun avatar's cursors.
 */
using UnityEngine;

public class PlatformImpl : NodeImpl {
	private Transform inst;
	private Transform main;
	
	public override void Begin () {
		var prefab = ((GameObject)Resources.Load ("ScriptPlatform")).transform;
		inst = Instantiate (prefab, Vector3.zero, Quaternion.identity) as Transform;
		inst.gameObject.name = "Cube";
		inst.gameObject.SetActive(false);
		inst.localScale = new Vector3 (5, 1, 5);
		inst.rotation = Quaternion.identity;
		inst.GetComponent<MeshFilter>().mesh = ProgrammableObject.ObjectMesh;
		main = Factory.MainObject;
		if (main.name == "Gun") {
			MainCamera.Instance.transform.FindChild ("GunAvatar").GetComponent<GunAvatar>().Cursors.Add(inst);
		}
		Load (() => {
			// Scales the forward direction per axis by the platform's 5,1,5 scale, so a forward of
			// (0,0,1) puts the point 5 units ahead.
			var p = main.position + Vector3.Scale (main.forward, inst.localScale);
			// 0.8 and 1.25 are reciprocals, so Floor works in cells 1.25 units wide.
			inst.position = (p * 0.8f).Floor () * 1.25f;
			return inst;
		});
	}
	
	/// <summary>
	/// Destroys the platform copy together with this node.
	/// </summary>
	private void OnDestroy () {
		if (inst != null)
			Destroy (inst.gameObject);
	}
}

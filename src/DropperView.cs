/*
 * Draws a line from the dropper to its connected dragger's world position. Without a target both
 * ends sit on the dropper, so the line has zero length.
 */
using UnityEngine;

public class DropperView : ConnectorView<DropperModel, DropperController> {
	public override void Start() {
		base.Start();
	}
	
	public override void Update() {
		base.Update();
	}
	
	public override void LateUpdate () {
		base.LateUpdate();
		
		bool conn = Model.Target != null;
		
		Vector3 line1 = transform.position;
		Vector3 line2 = conn? Model.Target.transform.position:transform.position;
		
		CreateLine(line1, line2);
	}
}

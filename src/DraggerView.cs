/*
 * While dragging, the line runs from the world position of the rest point to the dragger's current
 * position. When not dragging both ends coincide, so the line has zero length.
 */
using UnityEngine;

public class DraggerView : ConnectorView<DraggerModel, DraggerController> {
	public override void LateUpdate() {
		base.LateUpdate();
		
		Vector3 line1 = (Model.IsDragging == true? transform.parent.TransformPoint(Model.StartPoint):transform.position);
		CreateLine(line1, transform.position);
	}
}

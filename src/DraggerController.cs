/*
 * Handles mouse input for an output connector, letting the user drag it and snapping it back on
 * release. Mouse down starts the drag on DraggerModel, which records the rest position, and
 * publishes the model as the single current dragger. Mouse up clears the target, restores the rest
 * position and releases the current slot only if this dragger still holds it.
 */
using UnityEngine;

[RequireComponent(typeof(DraggerView))]
public class DraggerController : RayGameObject {
	private DraggerModel model;
	
	public NodeController NController { get; set; }
	
	public override void Start () {
		base.Start();
		
		model = GetComponent<DraggerModel>();
	}
	
	private void Update() {
		transform.localScale = NodeUtils.GetConnectorScale(this, false);
	}
	
	public override void OnRayMouseDown () {
		// Setting IsDragging first makes the model store the current local position as StartPoint,
		// which mouse up returns to.
		model.IsDragging = true;
		model.Offset = NodeUtils.GetOffset(transform);
		DraggerModel.Current = model;
	}
	
	public override void OnRayMouseDrag () {
		NodeUtils.DragAlongPlane(transform, model.Offset);
	}
	
	public override void OnRayMouseUp () {
		model.Target = null;
		model.IsDragging = false;
		transform.localPosition = model.StartPoint;
		
		// Another dragger may have taken the current slot meanwhile, so it is only cleared when
		// still held by this one.
		if(DraggerModel.Current == model) {
			DraggerModel.Current = null;
		}
	}
}

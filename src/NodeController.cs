/*
 * Drives one node box in a visual node-graph editor, handling its dragging, deletion, pausing and
 * highlight each frame. The RayGameObject mouse callbacks set the drag state, and Update reads it
 * and then clears it, so a drop shows up as a frame where the node was dragged last frame but not
 * this one. Mouse down registers the node's output and inputs in static fields on DraggerModel and
 * DropperModel, and mouse up clears them again. Start takes the screen through model.ImplNode, so
 * NodeImpl.Init must have linked the model before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class NodeController : RayGameObject {

	public Connectors connectors;
	Transform highlight;
	NodeModel model;
	NodeView view;
	NodeScreen screen;

	public bool Selected {get;set;}
	public bool Locked {get;set;}

	public bool ToBeDestroyed {get; private set;}
	public NodeModel Model {
		get { return model; }
	}

	public NodeView View {
		get { return view; }
	}

	Vector3 positionOnScreen = Vector3.zero;

	public Vector3 Position {
		get { return positionOnScreen; }
	}
	//Dragging
	Vector3 offset = Vector3.zero;
	public bool Placed {get;set;}
	public bool IsDragging {get; private set;}
	/// <summary>
	/// OnRayMouseDrag sets draggedThisFrame and the end of every Update clears it; draggedLastFrame
	/// keeps the previous frame's value so that Update can detect the frame a drag stops.
	/// </summary>
	bool draggedThisFrame;
	bool draggedLastFrame;

	/// <summary>
	/// Each entry is checked once, and the comparison is strict, so when two unlocked nodes share
	/// the greatest x the earlier one in the list wins.
	/// </summary>
	public static NodeController FindClosestNode(List<NodeImpl> nodes, Vector2 direction) {
		NodeImpl closest = null;
		foreach (NodeImpl impl in nodes) {
			// Only unlocked nodes are picked; the result is the unlocked node with the greatest
			// local x, and a list without one leaves closest null.
			bool cond1 = closest == null && !impl.Controller.Locked;
			bool cond2 = closest != null && !impl.Controller.Locked && impl.transform.localPosition.x > closest.transform.localPosition.x;
			if (cond1 || cond2) {
				closest = impl;
			}
		}
		return closest.Controller;
	}

	// Use this for initialization
	public override void Start () {
		base.Start();
		model = transform.GetComponent<NodeModel>();
		view = transform.GetComponent<NodeView>();

		// The node sits at the origin of its parent, and dragging and the Dpad move the parent, so
		// every position test below reads transform.parent.
		transform.localPosition = Vector3.zero;

		// The child is found by name here, and LateUpdate uses it every frame.
		highlight = transform.FindChild("Highlight");
		screen = model.ImplNode.Screen;
		ToBeDestroyed = false;
		IsDragging = false;
		Selected = false;
	}

	// Update is called once per frame
	void Update () {
		transform.localEulerAngles = Vector3.zero;
		if (GamePad.AltClickDown) {
			if (MouseOver || IsDragging) {
				if (!ToBeDestroyed) {
					ToBeDestroyed = true;

					AudioManager.Instance.deleteNode.Play();
					screen.ShowRemover = false;
				}
			}
		}

		renderer.enabled = false;
		// The drop zone is the remover's local scale shrunk by fixed per-axis factors; while a
		// drag is over it, this node's own renderer is switched on as the delete cue.
		if (draggedThisFrame && Overlap(screen.Remover.localPosition, Vector3.Scale(screen.Remover.localScale, new Vector3(0.5625f, 0.84375f, 1)))) {
			renderer.enabled = true;
		}
		// A drop happens when the node was dragged last frame but not this one while the remover
		// is showing. The sound plays only on the first change to ToBeDestroyed, and the remover
		// is hidden whether or not the node landed on it.
		if (draggedLastFrame && !draggedThisFrame && screen.ShowRemover) {

			if (Overlap(screen.Remover.localPosition, Vector3.Scale(screen.Remover.localScale, new Vector3(0.5625f, 0.84375f, 1)))) {
	
				if (!ToBeDestroyed) {
					AudioManager.Instance.deleteNode.Play();
				}
				ToBeDestroyed = true;			
			} 
			screen.ShowRemover = false;
		}

		// The bounds test is against a unit square centred on the origin. Inside it, the node
		// follows the screen's pause state; outside it, the node runs only while it is being
		// dragged. A locked node is always paused.
		bool isInBounds = Overlap(Vector3.zero, Vector3.one);
		bool isPaused = isInBounds ? screen.Paused : !draggedThisFrame;
		Paused = Locked ? true : isPaused;

		// While the node is selected and the click is held, the Dpad moves the impl node 0.1 units
		// per frame on each axis; for example, an axis of (1, -0.5) moves it by (0.1, -0.05).
		if (Selected && GamePad.ClickHold) {
			Model.ImplNode.transform.localPosition += new Vector3(GamePad.DpadAxis.x * 0.1f, GamePad.DpadAxis.y * 0.1f, 0);
		}
		// This must come after every read of draggedThisFrame above, or the drop check would never
		// see the drag end.
		draggedLastFrame = draggedThisFrame;
		draggedThisFrame = false;
	}

	void LateUpdate() {
		// This runs after Update, so it sees the renderer state Update chose and hides the
		// highlight while the delete cue is shown.
		highlight.renderer.enabled = (MouseOver || IsDragging || Selected) && !Locked && !renderer.enabled;
	}

	/// <summary>
	/// Tests the x and y extents of two axis-aligned rectangles in the parent's local space and
	/// ignores z. The parent's half size is parent scale times own scale, halved. With a parent at
	/// (0.4, 0) and a combined scale of (0.4, 0.4), the node spans 0.2 to 0.6 on x, which overlaps
	/// the unit square's -0.5 to 0.5. The strict comparisons mean rectangles that only touch at an
	/// edge do not count.
	/// </summary>
	bool Overlap(Vector3 position, Vector3 size) {
		Vector3 cPos = transform.parent.localPosition;
		Vector3 cSca = Vector3.Scale(transform.parent.localScale, transform.localScale) * 0.5f;
		Vector3 oSca = size * 0.5f;

		if(cPos.x + cSca.x > position.x - oSca.x &&
		cPos.x - cSca.x < position.x + oSca.x &&
		cPos.y + cSca.y > position.y - oSca.y &&
		cPos.y - cSca.y < position.y + oSca.y){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Stores the drag offset for DragAlongPlane and marks the drag as started. The equality check
	/// keeps a second press from adding the same input droppers to the static list again.
	/// </summary>
	public override void OnRayMouseDown(){
		Placed = true;
		offset = NodeUtils.GetOffset(transform.parent);
		IsDragging = true;
		if(DraggerModel.Current != model.Output){
		DraggerModel.Current = model.Output;
			foreach(DropperModel drop in model.Input){
				DropperModel.Currents.Add(drop);
			}
		}
	}
	
	/// <summary>
	/// Movement and the drop flags apply only while the cursor is visible and the node is unlocked.
	/// The remover stays hidden once the node is already marked for destruction.
	/// </summary>
	public override void OnRayMouseDrag(){
		Placed = true;
		if(MainCamera.Instance.ShowCursor && !Locked) {
			draggedThisFrame = true;
			screen.ShowRemover = !ToBeDestroyed;
			NodeUtils.DragAlongPlane(transform.parent, offset);
		}
	}
	
	/// <summary>
	/// The shared drag state is cleared only when this node's output is the current dragger, so
	/// releasing one node does not wipe another node's drag.
	/// </summary>
	public override void OnRayMouseUp(){
		IsDragging = false;
		if(DraggerModel.Current == model.Output){
		DraggerModel.Current = null;
		 DropperModel.Currents.Clear();
		}
	} 
}

/*
 * Handles input and physics contact for an input connector. Trigger callbacks from colliders
 * tagged "ScriptNodeDragger" mark it hovered and call ConnectWithDragger, which links the dropper
 * and dragger in both directions when the types match and neither lock blocks it. While either
 * node is being dragged, linking happens on entry; otherwise it happens on stay or exit. Clicking
 * the dropper disconnects it unless both ends are locked. Update scales the connector and pauses
 * it while the screen is paused, the connection is locked, or nothing is connected or hovered.
 */
using UnityEngine;

[RequireComponent(typeof(DropperModel))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Rigidbody))]
public class DropperController : RayGameObject {
	private DropperModel model;
	private NodeScreen screen = null;
	private bool empty = false;
	
	public NodeController NController { get; set; }
	
	public bool ConnectionLocked {
		get {
			bool targetLock = model.Target != null? model.Target.Locked:false;
			// True only when the dropper and its current target are both locked; with no target it
			// is false.
			return model.Locked && targetLock;
		}
	}
	
	private void Awake () {
		model = gameObject.SafeGetComponent<DropperModel>();
	}
	
	public override void Start () {
		base.Start();
		
		screen = transform.parent.GetComponent<NodeModel>().ImplNode.Screen;
		
		transform.rigidbody.isKinematic = true;
		transform.rigidbody.useGravity = false;
		
		empty = model.Target == null;
	}
	
	private void Update() {
		transform.localScale = NodeUtils.GetConnectorScale(this, false);
		
		// The empty flag is cleared only by a successful connection, so a dropper counts as empty
		// once the mouse leaves while it has no target.
		if(!MouseOver && model.Target == null) {
			empty = true;
		}
		
		Paused = screen.Paused? true:(ConnectionLocked || empty);
	}
	
	private void ConnectWithDragger(DraggerModel dragger) {
		bool targetLock = model.Target != null? model.Target.Locked:false;
		// The link is refused when this dropper is locked and either the incoming dragger or the
		// existing target is locked.
		bool locked = model.Locked && (dragger.Locked || targetLock);
		
		bool placed = dragger.GetComponent<DraggerController>().NController.Placed;
		bool thisPlaced = NController.Placed;
		
		if(placed && thisPlaced) {
			// A generic dropper still typed "Generic" first takes the dragger's type, so the type
			// comparison below can succeed.
			if(model.IsGeneric && model.Type == "Generic") {
				model.SetType(dragger.Type);
			}
			
			if(dragger.Type == model.Type && !locked) {
				// The connect sound plays only for a new link, because OnTriggerStay calls this
				// method again every frame while the two overlap.
				if(model.Target != dragger) {
					AudioManager.Instance.nodeConnect.Play();
				}
				
				model.Target = dragger;
				dragger.Target = model;
				empty = false;
			}
		}
	}
	
	private void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "ScriptNodeDragger") {
			DraggerModel dragger = other.GetComponent<DraggerModel>();
			// A dropper typed "Generic" accepts any dragger type for hovering.
			bool valid = dragger.Type == model.Type || model.Type == "Generic";
			bool placed = NController.Placed && other.GetComponent<DraggerController>().NController.Placed;
			
			model.IsHovered = valid && placed;
			
			bool DraggerDragging = other.GetComponent<DraggerController>().NController.IsDragging;
			bool DropperDragging = NController.IsDragging;
			
			// During a drag the link is made on contact; once nothing is being dragged, the Stay
			// and Exit handlers make it instead.
			if(DraggerDragging || DropperDragging) {
				ConnectWithDragger(dragger);
			}
		}
	}
	
	private void OnTriggerStay(Collider other) {
		if(other.gameObject.tag == "ScriptNodeDragger") {
			DraggerModel dragger = other.gameObject.SafeGetComponent<DraggerModel>();
			
			if(!dragger.IsDragging && !other.GetComponent<DraggerController>().NController.IsDragging && !NController.IsDragging) {
				ConnectWithDragger(dragger);
			}
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if(other.gameObject.tag == "ScriptNodeDragger") {
			DraggerModel dragger = other.gameObject.SafeGetComponent<DraggerModel>();
			
			if(!dragger.IsDragging && !other.GetComponent<DraggerController>().NController.IsDragging && !NController.IsDragging) {
				ConnectWithDragger(dragger);
			}
			
			model.IsHovered = false;
		}
	}
	
	public override void OnRayMouseDown () {
		if(model.Target != null) {
			if(model.Target.Locked == false || model.Locked == false) {
				AudioManager.Instance.nodeDisconnect.Play();
				// Clearing Target also empties this dropper's slot in the node's Inputs; the
				// dragger drops its own back-link on its next Update, when the link no longer
				// points at it.
				model.Target = null;
				model.IsHovered = false;
			} else {
				AudioManager.Instance.nodeConnectionFail.Play();
			}
		}
	}
}

/*
 * Models an output connector: its type mesh, its drag state, its filled or empty display state and
 * the list of droppers it feeds. Update derives a target state from the node's value and its
 * inputs' outputs, and applies it after a short timer. It then prunes links that no longer point
 * back and publishes the remaining droppers' nodes as the node's Outputs. Droppers link in through
 * the Target setter; OnDestroy unlinks any dropper that still targets this dragger.
 */
using UnityEngine;
using System.Collections.Generic;

public class DraggerModel : ConnectorModel {
	public Mesh[] meshes;
	
	private bool isDragging = false;
	private Renderer mesh;
	private bool currentState = false, targetState = false;
	private float stateTimer = 0.0f;
	private Vector3 screenPoint = Vector3.zero, startPoint = Vector3.zero, offset = Vector3.zero;
	/// <summary>
	/// Every dropper ever assigned through Target; Update removes entries that are destroyed or no
	/// longer point back here.
	/// </summary>
	private List<ConnectorModel> targets = new List<ConnectorModel>();
	static private Vector3[][] meshOutlines = null;
	
	/// <summary>
	/// The dragger currently being dragged, shared by all instances; droppers read it to grey out
	/// incompatible inputs.
	/// </summary>
	public static DraggerModel Current { get; set; }
	
	public bool Hide {
		get {
			// A dropper in Currents with the same type, or a generic one, keeps every dragger
			// visible; otherwise all but the current dragger are greyed while one is being
			// dragged.
			if(DropperModel.Currents.Count > 0) {
				foreach(DropperModel dropper in DropperModel.Currents) {
					if(dropper.Type == Type || dropper.IsGeneric) {
						return false;
					}
				}
			}
			
			return Current != this && Current != null;
		}
	}
	
	public bool Empty {
		get {
			return !currentState;
		}
	}
	
	public override ConnectorModel Target {
		get {
			return base.Target;
		}
		
		set {
			base.Target = value;
			// Null assignments only clear the base link; the list keeps old entries until Update
			// prunes them.
			if(value != null) {
				targets.Add(value);
			}
		}
	}
	
	public List<ConnectorModel> Targets {
		get {
			return targets;
		}
	}
	
	public override string Type {
		get {
			return type;
		}
		set {
			type = value;
			// Requires Awake to have found the mesh child, and TypeToId to give a valid index into
			// meshes.
			mesh.GetComponent<MeshFilter>().mesh = meshes[TypeToId(value)];
		}
	}
	
	public bool IsDragging {
		get {
			return isDragging;
		}
		set {
			isDragging = value;
			
			if(value) {
				startPoint = transform.localPosition;
			}
		}
	}
	
	public Vector3 ScreenPoint {
		get {
			return screenPoint;
		}
		set {
			screenPoint = value;
		}
	}
	
	public Vector3 StartPoint {
		get {
			return startPoint;
		}
	}
	
	public Vector3 Offset {
		get {
			return offset;
		}
		set {
			offset = value;
		}
	}
	
	public Vector3 Position {
		get {
			// While dragging, the rest position is reported instead of the moving transform, so
			// callers see where the connector belongs.
			if(IsDragging) {
				return startPoint;
			}
			
			return transform.localPosition;
		}
	}

	private void Awake() {
		mesh = transform.FindChild("mesh").renderer;
	}
	
	private void Start () {
		MeshFilter filter = mesh.GetComponent<MeshFilter>();
		filter.mesh = meshes[TypeToId(Type)];		
		
		// Set our mesh outlines

		if(meshOutlines == null) {
			meshOutlines = new Vector3[5][];
			meshOutlines[0] = new Vector3[] {
				new Vector3(1.0f, 0, 0),
				new Vector3(0, 0.5f, 0),
				new Vector3(1.0f, 0, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(0, 0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0)
			};
			
			meshOutlines[1] = new Vector3[] {
				new Vector3(0.5f + 0.125f, 0.5f, 0),
				new Vector3(0.5f - 0.125f, 0.25f, 0),
				new Vector3(0.5f - 0.125f, 0.25f, 0),
				new Vector3(0.5f + 0.125f, 0, 0),
				new Vector3(0.5f + 0.125f, 0, 0),
				new Vector3(0.5f - 0.125f, -0.25f, 0),
				new Vector3(0.5f - 0.125f, -0.25f, 0),
				new Vector3(0.5f + 0.125f, -0.5f, 0),
				new Vector3(0.5f + 0.125f, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(0.5f + 0.125f, 0.5f, 0)
			};
			
			meshOutlines[2] = new Vector3[] {
				new Vector3(1.0f, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(0.0f, 0.5f, 0),
				new Vector3(0.0f, 0.5f, 0),
				new Vector3(1.0f, -0.5f, 0)
			};
			
			meshOutlines[3] = new Vector3[] {
				new Vector3(1.0f, 0, 0),
				new Vector3(0, 0, 0),
				new Vector3(0, 0, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(1.0f, 0.5f, 0),
				new Vector3(1.0f, 0.5f, 0),
				new Vector3(1.0f, 0, 0)
			};
			
			meshOutlines[4] = new Vector3[] {
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(-0.5f, 0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(-0.5f, -0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(0.5f, 0.5f, 0)
			};
		}
		
		// The collider becomes a trigger so droppers receive OnTriggerEnter, Stay and Exit instead
		// of a physical collision.
		collider.isTrigger = true;
	}
	
	public void Update() {
		stateTimer -= Time.deltaTime;
		// The timer counts down in seconds and is clamped to 0..1; currentState only follows
		// targetState once it reaches zero.
		stateTimer = Mathf.Clamp01(stateTimer);
		
		if(stateTimer == 0) {
			currentState = targetState;
		}
		
		bool value = GUINode.ImplNode.Node.ValueIsNull;
		
		// The comparison only passes when "node has a value" disagrees with targetState, so the
		// state is re-evaluated only on a change.
		if(!value != targetState) {
			
			if(value == true) {
				// Here the value is null, so this sets targetState to false without resetting the
				// timer.
				targetState = !GUINode.ImplNode.Node.ValueIsNull;
				
			} else {
				bool trigger = true;
				
				if(GUINode.Inputs != null) {
					foreach(Transform t in GUINode.Inputs) {
						// A null input slot counts as empty, and so does an input whose output is
						// still empty; either blocks the change to filled.
						bool isEmpty = (t != null)? t.GetComponent<NodeModel>().Output.Empty:true;
						
						if(isEmpty == true) {
							trigger = false;
							break;
						}
					}
					
					if(trigger) {
						targetState = true;
						// With inputs the switch is delayed by 0.0625 s: at 60 fps, four frames of
						// about 0.0167 s bring the timer below zero, Clamp01 makes it 0, and the
						// next Update copies the state.
						stateTimer = (GUINode.Inputs.Length > 0)? 0.0625f:0;
					}
				} else {
					targetState = true;
				}
			}
		}
		
		mesh.SetMaterialColor(Hide == true? NodeUtils.GrayedOutColor:NodeUtils.DefaultColor);
		
		for(int i = 0; i < targets.Count; i++) {
			bool missing = targets[i] == null;
			
			if(missing == false) {
				// A link is kept only when the types match exactly or both ends are generic;
				// otherwise the dropper is told to drop this dragger.
				bool generic = targets[i].Type == Type || (IsGeneric && targets[i].IsGeneric);
				
				if(targets[i].Target == this && generic == false) {
					targets[i].Target = null;
				}
			}
			
			if(missing || targets[i].Target != this) {
				// Stepping the index back after RemoveAt keeps the loop from skipping the element
				// that slid into this slot.
				targets.RemoveAt(i);
				i--;
			}
		}
		
		// Rebuilt every frame from the pruned list, so Outputs always mirrors the droppers that
		// still point at this dragger.
		Transform[] outputs = new Transform[targets.Count];
		
		for(int i = 0; i < targets.Count; i++) {
			outputs[i] = targets[i].GUINode.transform;
		}
		
		GUINode.Outputs = outputs;
	}
	
	private void OnDestroy() {
		for(int i = 0; i < targets.Count; i++) {
			if(targets[i] != null) {
				// Only droppers still linked to this dragger are cleared, leaving any that moved
				// to another source alone.
				if(targets[i].Target == this) {
					targets[i].Target = null;
				}
			}
		}
	}
}

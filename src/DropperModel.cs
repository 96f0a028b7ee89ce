/*
 * Models an input connector, which holds one dragger as its Target and mirrors it into slot Index
 * of the node's Inputs array. A generic dropper follows its target's type and passes that type on
 * to its node's output; with no target it reverts to "Generic". Connected or hovered droppers show
 * their full mesh. Otherwise OnRenderObject draws a per-type line outline from a static table that
 * the first instance to run Start builds and every instance then shares.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropperModel : ConnectorModel {
	public Mesh[] meshes;
	
	private DropperController ctrl;
	private Transform mesh;
	static private Vector3[][] meshOutlines = null;
	
	/// <summary>
	/// Read by DraggerModel.Hide and by Show.
	/// </summary>
	static private List<DropperModel> currents = new List<DropperModel>();
	
	public static List<DropperModel> Currents {
		get {
			return currents;
		}
	}
	
	/// <summary>
	/// Slot in GUINode.Inputs that this dropper writes; it must be a valid index into that array.
	/// </summary>
	public int Index { get; set; }

	public bool Show {
		get {
			if(DraggerModel.Current == null) {
				return true;
			}
			
			// A connection only blocks highlighting when both this dropper and its target are
			// locked.
			bool targetLock = Target != null? (Locked && Target.Locked):false;
			bool valid = DraggerModel.Current.Type == Type || (Type == "Generic");
			
			return (valid && !targetLock) || Currents.Contains(this);
		}
	}
	
	public override ConnectorModel Target {
		get {
			return base.Target;
		}
		
		set {
			base.Target = value;
			// Inputs is updated in the same step as the link, so the node sees the connection or
			// disconnection immediately.
			GUINode.Inputs[Index] = (base.Target != null)? base.Target.GUINode.transform:null;
			
			if(value != null && IsGeneric) {
				SetType(value.Type);
			}
		}
	}
	
	public override string Type {
		get {
			return type;
		}
		set {
			type = value;
			mesh.GetComponent<MeshFilter>().mesh = meshes[TypeToId(value)];
		}
	}

	private void Awake() {
		// Looked up in Awake so the Type setter, which swaps this child's mesh, can run as soon as
		// the component exists.
		mesh = transform.FindChild("mesh");
		ctrl = transform.GetComponent<DropperController>();
	}
	
	private void Start () {
		MeshFilter filter = mesh.GetComponent<MeshFilter>();
		filter.mesh = meshes[TypeToId(Type)];	
		
		if(meshOutlines == null) {
			// Sized from meshes but filled at indices 0 to 4, so meshes needs at least five
			// entries.
			meshOutlines = new Vector3[meshes.Length][];
			
			// Boolean
			meshOutlines[0] = new Vector3[] {
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(-1.0f, 0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(-1.0f, -0.5f, 0),
				new Vector3(-1.0f, 0.5f, 0),
				new Vector3(0, 0, 0),
				new Vector3(0, 0, 0),
				new Vector3(-1.0f, -0.5f, 0),
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(0.5f, -0.5f, 0)
			};
			
			// Numeral
			meshOutlines[1] = new Vector3[] {
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(-0.5f + 0.125f, 0.5f, 0),
				new Vector3(-0.5f + 0.125f, 0.5f, 0),
				new Vector3(-0.5f - 0.125f, 0.25f, 0),
				new Vector3(-0.5f - 0.125f, 0.25f, 0),
				new Vector3(-0.5f + 0.125f, 0, 0),
				new Vector3(-0.5f + 0.125f, 0, 0),
				new Vector3(-0.5f - 0.125f, -0.25f, 0),
				new Vector3(-0.5f - 0.125f, -0.25f, 0),
				new Vector3(-0.5f + 0.125f, -0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(-0.5f + 0.125f, -0.5f, 0),
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(0.5f, -0.5f, 0)
			};
			
			// Rational
			meshOutlines[2] = new Vector3[] {
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(-1.0f, 0.5f, 0),
				new Vector3(-1.0f, 0.5f, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(0.5f, -0.5f, 0)
			};
			
			// Trigger
			meshOutlines[3] = new Vector3[] {
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(0, 0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(0.5f, 0.5f, 0),
				new Vector3(0.5f, -0.5f, 0),
				new Vector3(0, 0.5f, 0),
				new Vector3(0, 0, 0),
				new Vector3(0, 0, 0),
				new Vector3(-1.0f, 0, 0),
				new Vector3(0, -0.5f, 0),
				new Vector3(-1.0f, -0.5f, 0),
				new Vector3(-1.0f, 0, 0),
				new Vector3(-1.0f, -0.5f, 0)
			};
			
			// Generic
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
		
		mesh.renderer.enabled = Target != null;
	}
	
	public void SetType(string type) {
		// Only generic droppers change type, and only on a real change, so the mesh swap and the
		// output update run once per change.
		if(IsGeneric && Type != type) {
			Type = type;
			GUINode.Output.Type = type;
		}
	}
	
	private void Update() {
		if(IsGeneric) {
			// With no target a generic dropper reverts to "Generic", and that type also reaches
			// the node's output through SetType.
			string setAs = Target == null? "Generic":Target.Type;
			SetType(setAs);
		}
		
		Color oColor = ctrl.ConnectionLocked? NodeUtils.LockedColor:NodeUtils.DefaultColor;
		// Locked connections take LockedColor, and droppers that cannot accept the dragger being
		// dragged are greyed out.
		mesh.renderer.SetMaterialColor(Show == true? oColor:NodeUtils.GrayedOutColor);
		mesh.renderer.enabled = (Target != null) || IsHovered;
	}
	
	// Draw only the outlines rather than entire mesh
	private void OnRenderObject() {
		// This is the reverse of the renderer.enabled condition in Update, so exactly one of the
		// full mesh or the outline is visible.
		if((Target != null) || IsHovered) {
			return;
		}
		
		mesh.renderer.material.SetPass(0);
		GL.PushMatrix();
		// Outline vertices are in local space; multiplying by localToWorldMatrix places them with
		// the dropper's position, rotation and scale.
		GL.MultMatrix(transform.localToWorldMatrix);
		GL.Begin(GL.LINES);
		
		foreach(Vector3 vert in meshOutlines[TypeToId(Type)]) {
			GL.Vertex3(vert.x, vert.y, vert.z);
		}
		
		GL.End();
		GL.PopMatrix();
	}
}

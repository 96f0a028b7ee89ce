/*
 * Draws a single GL line for a node connector and registers the connector's "mesh" child with the
 * owning node's screen. Start caches the model (K) and controller (T) components from the same
 * GameObject, then reads the screen from the parent's NodeModel.ImplNode. Nodes created from a
 * resource join the screen's render list immediately. Other nodes only get a material each frame
 * until their parent NodeController reports Placed, and are added once. Subclasses call CreateLine
 * from LateUpdate, and OnRenderObject draws whatever endpoints were stored last.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class ConnectorView<K, T> : MonoBehaviour where K:MonoBehaviour where T:MonoBehaviour {
	private K model = null;
	private T controller = null;
	private Renderer mesh;
	/// <summary>
	/// Makes sure AddItem runs at most once per connector, whichever of Start or Update gets there
	/// first.
	/// </summary>
	private bool addedToRenderList = false;
	private NodeScreen context;
	/// <summary>
	/// World-space endpoints, since OnRenderObject pushes no matrix; both start at the origin, so
	/// nothing visible is drawn until a subclass calls CreateLine.
	/// </summary>
	private Vector3 lStart = Vector3.zero, lEnd = Vector3.zero;
	
	public K Model {
		get {
			return model;
		}
	}
	
	public T Controller {
		get {
			return controller;
		}
	}
	
	public virtual void Start() {
		model = GetComponent(typeof(K)) as K;
		controller = GetComponent(typeof(T)) as T;
		
		if(model == null) { Debug.LogError("Connect: Can't find Model", transform); }
		if(controller == null) { Debug.LogError("Connect: Can't find Controller", transform); }
		
		// Requires a child named "mesh"; its renderer supplies the line material and is what gets
		// registered with the screen.
		mesh = transform.FindChild("mesh").renderer;
		
		NodeImpl imp = transform.parent.GetComponent<NodeModel>().ImplNode;
		context = imp.Screen;
		
		if(imp.CreatedFromResource) {
			context.AddItem(mesh, 1);
			addedToRenderList = true;
		} else {
			context.SetMaterial(mesh, 1);
		}
	}
	
	public virtual void Update() {
		// Until the parent node is placed the material is reapplied every frame; placing it
		// switches to a one-time AddItem.
		if(!transform.parent.GetComponent<NodeController>().Placed) {
			context.SetMaterial(mesh, 1);
			
		} else if(!addedToRenderList) {
			context.AddItem(mesh, 1);
			addedToRenderList = true;
		}
	}
	
	public virtual void LateUpdate() {
		
	}
	
	private void OnRenderObject() {
		// Pass 0 of the mesh's material is bound so the immediate-mode line uses the connector's
		// current colour.
		mesh.material.SetPass(0);
	    
		GL.Begin(GL.LINES);	
		GL.Vertex3(lStart.x, lStart.y, lStart.z);
		GL.Vertex3(lEnd.x, lEnd.y, lEnd.z);
		GL.End();
	}
	
	protected void CreateLine(Vector3 start, Vector3 end) {
		lStart = start;
		lEnd = end;
	}
}

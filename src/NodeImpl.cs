/*
 * Gives visual-script nodes their shared setup: each subclass's Begin calls one Load overload with
 * a lambda, which becomes a Script.Constant, Script.Variable or Script.Function. Load then calls
 * Init with one connector type per lambda parameter and one for the return type, mapping float to
 * Number, bool to Bool, Vector3 to Vector, Transform to Object and object to Generic. Init builds
 * the editor node through Factory, which must be set before Begin. It places input droppers down
 * the left edge and one output dragger on the right, and links each part back to the node's model
 * and controller. GetScriptNode later copies the editor connections into the script node's input
 * and output arrays.
 */
using UnityEngine;
using System;


[Serializable]
public class Display{
	public enum Category {Numbers, Vectors, Objects, Physics, Maths, Transformations, Input, Logic, Misc};
	public Category category = Category.Misc;
}

public abstract class NodeImpl : MonoBehaviour {
	
	public Display display;
	
	/// <summary>
	/// Only the x component is used, to push connectors half a connector width outside the node's
	/// edges.
	/// </summary>
	Vector3 connectorScale = Vector3.one * 0.25f;

	/// <summary>
	/// Set by whichever Load overload Begin calls; it stays null until then.
	/// </summary>
	protected Script.Node scriptNode;
	int id;
	public NodeModel Model {
		get;
		private set;
	}

	public NodeController Controller {
		get;private set;
	}

	public Script.Node Node {
		get { return scriptNode; }
	}

	public NodeContext Factory {get;set;}
	public NodeScreen Screen {get;private set;}

	public int Id {
		get {return id;} 
		set {id = value;}
	}

	public Transform ThisTransform{get; private set;}
	public bool CreatedFromResource {get;set;}

	/// <summary>
	/// Each subclass implements this by calling exactly one Load overload, which creates both the
	/// script node and the editor node.
	/// </summary>
	public abstract void Begin();

	void Awake(){
		ThisTransform = transform;
	}

	/// <summary>
	/// Constant and variable overloads pass null for the inputs, so Init gives these nodes an empty
	/// input array and only an output connector.
	/// </summary>
	protected void Load(float constant){
		scriptNode = new Script.Constant <float>(constant);
		Init(null, ConnectorTypes.Number);
	}

	protected void Load(bool constant){
		scriptNode = new Script.Constant <bool>(constant);
		Init(null, ConnectorTypes.Bool);
	}

	protected void Load(Vector3 constant){
		scriptNode = new Script.Constant <Vector3>(constant);
		Init(null, ConnectorTypes.Vector);
	}

	protected void Load(Transform constant){
		scriptNode = new Script.Constant <Transform>(constant);
		Init(null, ConnectorTypes.Object);
	}

	/// <summary>
	/// The parameterless function is stored rather than called here.
	/// </summary>
	protected void Load(Func<bool> variable) {
		scriptNode = new Script.Variable<bool>(variable);
		Init(null, ConnectorTypes.Bool);
	}

	protected void Load(Func<float> variable) {
		scriptNode = new Script.Variable<float>(variable);
		Init(null, ConnectorTypes.Number);
	}

	protected void Load(Func<Vector3> variable) {
		scriptNode = new Script.Variable<Vector3>(variable);
		Init(null, ConnectorTypes.Vector);
	}

	protected void Load(Func<Transform> variable) {
		scriptNode = new Script.Variable<Transform>(variable);
		Init(null, ConnectorTypes.Object);
	}

	/// <summary>
	/// For function overloads, the connector array follows the parameter order and the last generic
	/// argument picks the output type.
	/// </summary>
	protected void Load(Func<bool, bool> function) {
		scriptNode = new Script.Function<bool, bool>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Bool};
		Init(connectors, ConnectorTypes.Bool);
	}

	protected void Load(Func<bool, float> function) {
		scriptNode = new Script.Function<bool, float>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Bool};
		Init(connectors, ConnectorTypes.Number);
	}

	protected void Load(Func<float, float> function) {
		scriptNode = new Script.Function<float, float>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Number);
	}

	protected void Load(Func<float, Vector3> function) {
		scriptNode = new Script.Function<float, Vector3>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Vector);
	}

	protected void Load(Func<float, Transform> function) {
		scriptNode = new Script.Function<float, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Object);	
	}

	protected void Load(Func<Vector3, float> function) {
		scriptNode = new Script.Function<Vector3, float>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Vector};
		Init(connectors, ConnectorTypes.Number);	
	}

	protected void Load(Func<Vector3, Transform> function) {
		scriptNode = new Script.Function<Vector3, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Vector};
		Init(connectors, ConnectorTypes.Object);
	}

	protected void Load(Func<Transform, bool> function) {
		scriptNode = new Script.Function<Transform, bool>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object};
		Init(connectors, ConnectorTypes.Bool);	
	}

	protected void Load(Func<Transform, float> function) {
		scriptNode = new Script.Function<Transform, float>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object};
		Init(connectors, ConnectorTypes.Number);
	}

	protected void Load(Func<Transform, Vector3> function) {
		scriptNode = new Script.Function<Transform, Vector3>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object};
		Init(connectors, ConnectorTypes.Vector);
	}

	protected void Load(Func<Transform, Transform> function) {
		scriptNode = new Script.Function<Transform, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object};
		Init(connectors, ConnectorTypes.Object);
	}

	protected void Load(Func<bool, bool, bool> function) {
		scriptNode = new Script.Function<bool, bool, bool>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Bool, ConnectorTypes.Bool};
		Init(connectors, ConnectorTypes.Bool);
	}

	protected void Load(Func<bool, Transform, Transform> function) {
		scriptNode = new Script.Function<bool, Transform, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Bool, ConnectorTypes.Object};
		Init(connectors, ConnectorTypes.Object);
	}

	/// <summary>
	/// Object parameters map to Generic connectors, so this overload accepts any input type on its
	/// second slot and outputs any type.
	/// </summary>
	protected void Load(Func<bool, object, object> function) {
		scriptNode = new Script.Function<bool, object, object>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Bool, ConnectorTypes.Generic};
		Init(connectors, ConnectorTypes.Generic);
	}

	protected void Load(Func<float, float, bool> function) {
		scriptNode = new Script.Function<float, float, bool>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Number, ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Bool);
	}

	protected void Load(Func<float, float, float> function) {
		scriptNode = new Script.Function<float, float, float>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Number, ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Number);	
	}

	protected void Load(Func<Vector3, float, Vector3> function) {
		scriptNode = new Script.Function<Vector3, float, Vector3>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Vector, ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Vector);
	}

	protected void Load(Func<Vector3, Vector3, Vector3> function) {
		scriptNode = new Script.Function<Vector3, Vector3, Vector3>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Vector, ConnectorTypes.Vector};
		Init(connectors, ConnectorTypes.Vector);
	}

	protected void Load(Func<Vector3, Vector3, Transform> function) {
		scriptNode = new Script.Function<Vector3, Vector3, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Vector, ConnectorTypes.Vector};
		Init(connectors, ConnectorTypes.Object);
	}

	protected void Load(Func<Transform, bool, Transform> function) {
		scriptNode = new Script.Function<Transform, bool, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object, ConnectorTypes.Bool};
		Init(connectors, ConnectorTypes.Object);
	}

	protected void Load(Func<Transform, float, Transform> function) {
		scriptNode = new Script.Function<Transform, float, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object, ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Object);	
	}

	protected void Load(Func<Transform, Vector3, Transform> function) {
		scriptNode = new Script.Function<Transform, Vector3, Transform>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object, ConnectorTypes.Vector};
		Init(connectors, ConnectorTypes.Object);	
	}

	protected void Load(Func<Transform, Transform, bool> function) {
		scriptNode = new Script.Function<Transform, Transform, bool>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Object, ConnectorTypes.Object};
		Init(connectors, ConnectorTypes.Bool);
	}

	protected void Load(Func<bool, float, float, float> function) {
		scriptNode = new Script.Function<bool, float, float, float>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Bool, ConnectorTypes.Number, ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Number);
	}

	protected void Load(Func<float, float, float, Vector3> function) {
		scriptNode = new Script.Function<float, float, float, Vector3>(function);
		ConnectorTypes[] connectors = {ConnectorTypes.Number, ConnectorTypes.Number, ConnectorTypes.Number};
		Init(connectors, ConnectorTypes.Vector);
	}

	void Init(ConnectorTypes[] inputConnectors, ConnectorTypes outputConnector){

		// Factory must already hold a NodeScreen component.
		Screen = Factory.GetComponent<NodeScreen>();

		Transform node = Factory.CreateNode();
		node.parent = transform;
		// The editor node is scaled 10 by 10 under this transform, and all connector positions
		// below are in that scaled local space.
		node.localScale = new Vector3(10, 10, 1);


		node.SafeGetComponent<NodeView>().Screen = Screen.transform;
		Model = node.SafeGetComponent<NodeModel>();
		Model.ImplNode = this;

		Controller = node.SafeGetComponent<NodeController>();

		if(inputConnectors != null){
			Model.Input = new DropperModel[inputConnectors.Length];
			Transform[] connectors = new Transform[inputConnectors.Length];
			// Inputs are spaced evenly: dist = 1/(n+1) and y = 0.5 - dist*(i+1), then scaled by
			// 1.5. For n = 2, dist is 1/3, so the inputs land at y = 0.25 and y = -0.25. Every
			// input sits at x = -0.5 - 0.125 = -0.625.
			float dist = 1/((float)inputConnectors.Length+1);
			for(int i = 0; i < inputConnectors.Length; i++){

				Transform connect = Factory.CreateInConnector(inputConnectors[i]);
				connect.parent = node;
				connect.localEulerAngles = Vector3.zero;

				float x = -0.5f - connectorScale.x * 0.5f;
				float y = 0.5f - dist*i - dist;

				DropperController cont = connect.SafeGetComponent<DropperController>();
				// Each dropper keeps links to this node's controller and model, plus its slot
				// index, so a connection can find its node and argument position.
				cont.NController = node.SafeGetComponent<NodeController>();

				DropperModel model = connect.SafeGetComponent<DropperModel>();
				model.GUINode = Model;
				model.Index = i;
				Model.Input[i] = model;
				connect.transform.localPosition = new Vector3(x, y * 1.5f, 0);

			}
			// Model.Inputs gets an array with one slot per input, and the script node's InputNodes
			// is sized to match the input count.
			Model.Inputs = connectors;
			if(Node != null){
				Node.InputNodes = new Script.Node[connectors.Length];
			}
		} else {
			// Nodes without inputs get an empty array, so loops such as the one in
			// NodeController.OnRayMouseDown run zero times.
			Model.Input = new DropperModel[0];
		}
		Transform conOut = Factory.CreateOutConnector(outputConnector);
		conOut.parent = node;
		conOut.transform.localEulerAngles = Vector3.zero;

		DraggerController outCont = conOut.SafeGetComponent<DraggerController>();
		outCont.NController = node.SafeGetComponent<NodeController>();

		DraggerModel outModel = conOut.SafeGetComponent<DraggerModel>();
		outModel.GUINode = Model;
		// The output sits at x = 0.5 + 0.125 = 0.625, centred vertically on the node's right edge.
		conOut.transform.localPosition = new Vector3(0.5f + connectorScale.x * 0.5f, 0, 0);
		Model.Output = outModel;


	}

	/// <summary>
	/// Instantiates the prefab at the given pose, then reparents it and zeroes its local rotation,
	/// so the final orientation follows the parent.
	/// </summary>
	Transform createInstance(Transform prefab, Transform parent, 
	                         Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion)){
		Transform newInst = Instantiate(prefab, pos, rot) as Transform;
		newInst.parent = parent;
		newInst.transform.localEulerAngles = Vector3.zero;
		return newInst;
	}

	/// <summary>
	/// Rebuilds both connection arrays at the sizes of Model.Inputs and Model.Outputs. Each
	/// non-null slot resolves through its NodeModel to that node's script node, and empty slots
	/// stay null. When the model has no such array, the matching script array is left as it was.
	/// </summary>
	public virtual Script.Node GetScriptNode(){
		if(Model.Inputs != null){
			scriptNode.InputNodes = new Script.Node[Model.Inputs.Length];
			for (int i = 0; i < Model.Inputs.Length; i++) {
				if(Model.Inputs[i] != null){
					scriptNode.InputNodes[i] = Model.Inputs[i].GetComponent<NodeModel>().ImplNode.Node;
				}
			}
		}
		if(Model.Outputs != null){
			scriptNode.OutputNodes = new Script.Node[Model.Outputs.Length];
			for (int i = 0; i < Model.Outputs.Length; i++) {
				if(Model.Outputs[i] != null){
					scriptNode.OutputNodes[i] = Model.Outputs[i].GetComponent<NodeModel>().ImplNode.Node;
				}
			}
		}

		return scriptNode;
	}
}

	//AbsImpl
	public class AbsImpl : NodeImpl {
		public override void Begin() {
			Load((float x) => Mathf.Abs(x));
		}
	}

	//AddImpl
	public class AddImpl : NodeImpl {
		public override void Begin() {
			Load((float x, float y) => x + y);
		}
	}
	
	//AlongXImpl
	public class AlongXImpl : NodeImpl {
		
		public override void Begin() {	
			Load((float x) => Vector3.right * x);
		}
	}

	//AlongYImpl
	public class AlongYImpl : NodeImpl {
		
		public override void Begin() {	
			Load((float x) => Vector3.up * x);
		}
	}
 
	//AlongZImpl
	public class AlongZImpl : NodeImpl {
		
		public override void Begin() {	
			Load((float x) => Vector3.forward * x);
		}
	}

	//AndImpl 
	public class AndImpl : NodeImpl {
		public override void Begin() {
			Load((bool x, bool y) => x && y);
		}
	}

	//ApplyForceImpl
	public class ApplyForceImpl : NodeImpl {
		
		/// <summary>
		/// A force is added at most once every 0.125 seconds, and only when it is non-zero and the
		/// object has ProgrammableValues. The input is scaled by 5 and passed through MakeValid
		/// with 10000. The object is returned unchanged so nodes can be chained.
		/// </summary>
		const float delay = 0.125f;
		float timeOfLastUse;
		
		public override void Begin() {
			Load((Transform o, Vector3 v) => {

				Vector3 force = (v*5).MakeValid(10000);
				if(force.magnitude > 0 && timeOfLastUse + delay < Time.time){
					ProgrammableValues vals = o.GetComponent<ProgrammableValues>();
					if(vals != null) {
						vals.TargetForce += force;
						timeOfLastUse = Time.time;
					}

				}
				return o;
			});
		}
	}

	//BoolToNumberImpl
	public class BoolToNumberImpl : NodeImpl {
		public override void Begin() {
			Load((bool x) => x ? 1f : 0f);
		}
	}

	//ClockImpl
	public class ClockImpl : NodeImpl {
		
		public override void Begin() {
			Load(() => {
				float now = Time.time;
				// Takes the fractional part of the time in seconds and outputs true during the
				// second half of each second; for example, 3.7 gives 0.7, which is true, and 3.2
				// gives false.
				float time = now - Mathf.Floor(now);
				return (time > 0.5f);
			});
		}
	}

	//CollidingObjectImpl
	public class CollidingObjectImpl : NodeImpl {
		
		OnCollisionInfo info;
		
		public override void Begin() {
			// The collision info is looked up once from Factory.MainObject; if it is missing, the
			// node outputs null on every evaluation.
			info = Factory.MainObject.GetComponent<OnCollisionInfo>();

			Load(() => info != null ? info.What : null);
		}
		
	}

	//CollisionImpl
	public class CollisionImpl : NodeImpl {
		public override void Begin() {
			Load((Transform o) => {
				OnCollisionInfo info = o.GetComponent<OnCollisionInfo>();
				return info != null ? info.What : null;
			});
		}
	}

	//CollisionNormalImpl
	public class CollisionNormalImpl : NodeImpl {
		public override void Begin() {
			Load((Transform o) => {
				OnCollisionInfo info = o.GetComponent<OnCollisionInfo>();
				return info != null ? info.Normal : Vector3.zero;
			});
		}
	}

	//CollisionsImpl
	public class CollisionsImpl : NodeImpl {
		public override void Begin() {
			Load((Transform o) => {
				OnCollisionInfo info = o.GetComponent<OnCollisionInfo>();
				// An object without OnCollisionInfo reports 0 collisions.
				return info != null ? info.Count : 0;
			});
		}
	}

	//ConditionalImpl
	public class ConditionalImpl : NodeImpl {
		public override void Begin() {
			// Returns u when x is true and v otherwise.
			Load((bool x, float u, float v) => x ? u : v);
		}
	}

	//CounterImpl
	public class CounterImpl : NodeImpl {
		public override void Begin() {
			// Outputs twice the frame count; frame 30 gives 60.
			Load(() => Time.frameCount * 2f);
		}
	}

	//CreateObjectImpl
	public class CreateObjectImpl : NodeImpl {
		const float delay = 0.125f;

		Transform inst = null;
		float timeOfLastUse;

		public override void Begin() {
			
			Load((bool t, Transform o) => {
				// When t is true and 0.125 seconds have passed since the last spawn, the previous
				// clone is finished, and a new clone of o is made at o's pose with a
				// ProgrammableBullet added. The node outputs the latest clone, or null before the
				// first one exists.
				if(t && timeOfLastUse + delay < Time.time){
					if(inst != null){
						 inst.GetComponent<ProgrammableBullet>().Finish();
					}

					inst = Instantiate(o, o.position, o.rotation) as Transform;
					inst.name = "Object";
					inst.gameObject.AddComponent<ProgrammableBullet>();
					inst.gameObject.SetActive(true);
					timeOfLastUse = Time.time;
				}
					
				return inst;
			});
		}

		/// <summary>
		/// A clone still alive when this node is destroyed is finished as well.
		/// </summary>
		void OnDestroy(){
			if(inst != null){
				inst.GetComponent<ProgrammableBullet>().Finish();
			}
		}
	}

	//CrossImpl
	public class CrossImpl : NodeImpl {
		public override void Begin() {	
			// The cross product is passed through Abs before it is output.
			Load((Vector3 x, Vector3 y) => Vector3.Cross(x, y).Abs());
		}
	}
	
	//CubeImpl
	public class CubeImpl : NodeImpl {
		
		Transform inst;

		public override void Begin() {
			// A single cube is made once, inactive, from the ScriptCube resource. The lambda only
			// moves this same instance to the input vector and returns it.
			Transform prefab = ((GameObject)Resources.Load("ScriptCube")).transform;
			inst = Instantiate(prefab, Vector3.zero, Quaternion.identity) as Transform;
			inst.gameObject.name = "Cube";
			inst.gameObject.SetActive(false);

			Load((Vector3 x) => {

				inst.position = x;
				return inst;
			});
		}

		/// <summary>
		/// The cube's lifetime is tied to this node.
		/// </summary>
		void OnDestroy(){
			if(inst != null){
				Destroy(inst.gameObject);
			}
		}
	}

	//CursorOverImpl
	public class CursorOverImpl : NodeImpl {
		
		public override void Begin() {
			Load((Transform o) => {
				// Objects without a RayGameObject always report false.
				RayGameObject rayObject = o.GetComponent<RayGameObject>();
				if(rayObject != null) {
					return rayObject.MouseOver;
				}
				return false;
			});
		}
	}

	//DisableCollisionsImpl
	public class DisableCollisionsImpl : NodeImpl {
		
		public override void Begin() {
			Load((Transform o) => {
				ProgrammableValues vals = o.GetComponent<ProgrammableValues>();
				if(vals != null) {
					// Only sets TargetTrigger on ProgrammableValues and passes o through
					// unchanged; objects without that component are untouched.
					vals.TargetTrigger = true;
				}
				return o;
			});
		}
	}
	
	//DisablePhysicsImpl
	public class DisablePhysicsImpl : NodeImpl {
		
		public override void Begin() {
			Load((Transform o) => {
				ProgrammableValues vals = o.GetComponent<ProgrammableValues>();
				if(vals != null) {
					// Only turns UsePhysics off on ProgrammableValues and passes o through
					// unchanged.
					vals.UsePhysics = false;
				}
				return o;
			});
		}
	}

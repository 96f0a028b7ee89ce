/*
 * Base class for inventory entries: a hover highlight, a click action and an outlined frame drawn
 * with GL. The over flag is cleared at the end of every Update, so OnMouse must be called every
 * frame while the pointer is on the item. A click in OnMouse resets the highlight, plays a sound
 * and calls OnClick, which subclasses override.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour {
	protected InventoryModel Inventory { get; private set; }
	
	private bool over = false;
	private Vector3 initialScale = Vector3.one;
	private Vector2 dim = Vector2.zero;
	
	private void Awake() {
		// The strip width is divided by the scale so it stays 0.045 in the parent's space: with a
		// scale of 0.5 it is 0.09 local units, which is 0.045 after scaling.
		dim.x = 0.045f * (1.0f / transform.localScale.x);
		dim.y = 0.045f * (1.0f / transform.localScale.y);
	}
	
	private void Start() {
		Inventory = transform.parent.GetComponent<InventoryModel>();
		initialScale = transform.localScale;
	}
	
	private void Update() {
		// Scale eases toward 5% above the starting scale while hovered, and back otherwise, at a
		// rate of eight times deltaTime per frame.
		Vector3 destination = over? (initialScale * 1.05f):(initialScale);
		transform.SetLocalScale(Vector3.Lerp(transform.localScale, destination, Time.deltaTime * 8));
		// The renderer shows only while hovered; the GL frame in OnRenderObject is drawn either
		// way.
		renderer.enabled = over;
		over = false;
	}
	
	public void OnMouse() {
		over = true;
		
		if(GamePad.ClickDown) {
			// Highlight and scale are reset at once, so the item does not stay enlarged if OnClick
			// replaces the displayed items.
			over = false;
			renderer.enabled = false;
			transform.localScale = initialScale;
			
			AudioManager.Instance.interfaceClick.Play();
			OnClick();
		}
	}
	
	public virtual void OnClick() {
		// Set Inventory category to this or make new nodes
	}
	
	private void OnRenderObject() {
		// The material is loaded from Resources on every render call and must exist as "line_mat".
		Material m = Resources.Load("line_mat") as Material;
		
		m.SetPass(0);
		GL.PushMatrix();
		GL.MultMatrix(transform.localToWorldMatrix);
		GL.Begin(GL.LINES);
		
		// Border
		GL.Vertex3(0.5f, 0.5f, 0); GL.Vertex3(-0.5f, 0.5f, 0);
		GL.Vertex3(0.5f, -0.5f, 0); GL.Vertex3(-0.5f, -0.5f, 0);
		GL.Vertex3(0.5f, 0.5f, 0); GL.Vertex3(0.5f, -0.5f, 0);
		GL.Vertex3(-0.5f, 0.5f, 0); GL.Vertex3(-0.5f, -0.5f, 0);
		
		GL.End();
		
		// Selected
		GL.Begin(GL.QUADS);
		
		// Bottom
		GL.Vertex3(-0.5f, -0.5f + dim.y, 0);
		GL.Vertex3(0.5f, -0.5f + dim.y, 0);
		GL.Vertex3(0.5f, -0.5f, 0);
		GL.Vertex3(-0.5f, -0.5f, 0);
		
		// Right
		GL.Vertex3(0.5f - dim.x, 0.5f, 0);
		GL.Vertex3(0.5f, 0.5f, 0);
		GL.Vertex3(0.5f, -0.5f, 0);
		GL.Vertex3(0.5f - dim.x, -0.5f, 0);
		
		GL.End();
		
		GL.PopMatrix();
	}
}

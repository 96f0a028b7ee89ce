// NodeView.cs

using UnityEngine;


/// <summary>
///   A view is responsible for rendering for a node or an area containing nodes.
///   It's main tasks in this class are to change the colour of nodes and manage node
///   entrance animations.
/// </summary>
public class NodeView : MonoBehaviour
{
	private TextMesh text;
	private Transform screen;
	private Transform highlight;
	private NodeModel model;
	private NodeController ctrl;
	private NodeScreen context;
	private bool addedToRenderList = false;
	private Renderer[] renderers;

	public Transform Screen
	{
		get
		{
			return screen;
		}
		set
		{
			screen = value;
		}
	}

	private void Start()
	{
		if ( screen == null )
		{
			screen = transform;
			Debug.LogError( "NodeView: has no screen area defined.", transform );
		}

		model = GetComponent<NodeModel>();
		ctrl = GetComponent<NodeController>();
		text = transform.FindChild( "Text" ).GetComponent<TextMesh>();
		highlight = transform.FindChild( "Highlight" );
		renderers = new Renderer[] { renderer, text.renderer, highlight.renderer };

		context = screen.GetComponent<NodeScreen>();

		// We wait a little with this as we want to let any containers actually attach themselves before we process.
		if ( model.ImplNode.CreatedFromResource )
		{
			for ( int i = 0; i < renderers.Length; i++ )
				context.AddItem( renderers[ i ], i + 1 );

			addedToRenderList = true;
			ctrl.Placed = true;
		}
		else
		{
			// Other nodes only get their material set now and register once placed.
			for ( int i = 0; i < renderers.Length; i++ )
				context.SetMaterial( renderers[ i ], i + 1 );
		}
	}

	private void Update()
	{
		text.text = model.Text;
		// Rechecked every frame, so a change to Locked shows at once.
		Color color = ctrl.Locked ? NodeUtils.LockedColor : NodeUtils.DefaultColor;
		text.renderer.SetMaterialColor( color );
		renderer.SetMaterialColor( color );

		if ( !ctrl.Placed )
		{
			// New nodes should animate into the visible area with a little spring.
			float t = Time.deltaTime * 8.0f;
			// Moves 8 * deltaTime of the remaining distance each frame; Vector3 == is approximate,
			// so this ends.
			transform.parent.localPosition = Vector3.Lerp( transform.parent.localPosition, Vector3.zero, t );
			if ( transform.parent.localPosition == Vector3.zero )
				ctrl.Placed = true;

			for ( int i = 0; i < renderers.Length; i++ )
				context.SetMaterial( renderers[ i ], i + 1 );
		}
		else if ( !addedToRenderList )
		{
			// Registration happens only once, guarded by addedToRenderList.
			for ( int i = 0; i < renderers.Length; i++ )
				context.AddItem( renderers[ i ], i + 1 );

			addedToRenderList = true;
		}
	}

	// Draw a square.
	private void OnRenderObject()
	{
		renderer.material.SetPass( 0 );
		GL.PushMatrix();
		GL.MultMatrix( transform.localToWorldMatrix );
		GL.Begin( GL.LINES );
		GL.Vertex3( 0.5f, 0.5f, 0.0f );
		GL.Vertex3( -0.5f, 0.5f, 0.0f );
		GL.Vertex3( 0.5f, -0.5f, 0.0f );
		GL.Vertex3( -0.5f, -0.5f, 0.0f );
		GL.Vertex3( 0.5f, 0.5f, 0.0f );
		GL.Vertex3( 0.5f, -0.5f, 0.0f );
		GL.Vertex3( -0.5f, 0.5f, 0.0f );
		GL.Vertex3( -0.5f, -0.5f, 0.0f );
		GL.End();
		GL.PopMatrix();
	}
}

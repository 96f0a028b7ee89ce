// NodeScreen.cs

using UnityEngine;
using System.Collections.Generic;


/// <summary>
///   Represents the panel on the door for interacing with programming puzzles.
///   This class contains all the interface logic, including panning and zooming the node screen.
/// </summary>
public class NodeScreen : RayGameObject
{
	/// <summary>
	/// Zoom is the child scale in screen-local units. The valid range runs from minZoom to maxZoom,
	/// and 0.02 per unit of scroll axis is added.
	/// </summary>
	private const float zoomSpeed = 0.02f;
	private const float defaultZoom = 0.011f;
	private const float minZoom = 0.005f;
	private const float maxZoom = 0.02f;
	/// <summary>
	/// Base render queue; items are drawn at this value plus their id.
	/// </summary>
	private const int fixedRenderQueue = 3000;

	private NodeContext context;
	private Transform remover;
	private bool selected;
	private bool panning;
	private float timer;
	private float zoom = defaultZoom;
	private Vector3 centre = Vector3.zero;
	private Vector3 offset = Vector3.zero;
	private Vector3 positionLastFrame = Vector3.zero;
	private List<KeyValuePair<Renderer, int>> itemList = new List<KeyValuePair<Renderer, int>>();
	/// <summary>
	/// Half-extents of the visible frame. (0.5, 0) is the zero-height closed state, and target is
	/// what aabb animates toward.
	/// </summary>
	private Vector2 aabb = new Vector2( 0.5f, 0.0f );
	private Vector2 target = new Vector2( 0.5f, 0.0f );
	private Vector2 scale = Vector2.one;

	/// <summary>
	/// Maps zoom linearly onto 0..1, so the default 0.011 reads as (0.011 - 0.005) / 0.015 = 0.4.
	/// </summary>
	public float Zoom
	{
		get
		{
			return ( zoom - minZoom ) / ( maxZoom - minZoom );
		}
		set
		{
			float z = minZoom + ( maxZoom - minZoom ) * value;
			// The texture tiling shrinks as z grows. The offset keeps the tiling centred and
			// shifted by the pan centre.
			Vector2 s = scale * ( defaultZoom / z );
			renderer.material.mainTextureScale = s;
			renderer.material.mainTextureOffset = new Vector2( ( s.x - 1.0f ) * -0.5f - centre.x, ( s.y - 1.0f ) * -0.5f - centre.y );

			for ( int i = 0; i < transform.childCount; i++ )
			{
				var child = transform.GetChild( i );
				if ( child == remover )
					continue;

				NodeImpl impl = child.GetComponent<NodeImpl>();
				if ( impl != null )
					impl.Model.GetComponent<NodeController>().Placed = true; // Avoid spring animation.

				// This multiplies the position by z / zoom, so a child at x = 10 moves to x = 20
				// when zoom goes from 0.01 to 0.02.
				child.localPosition = Vector3.Scale( child.localPosition * ( defaultZoom / zoom ), Vector3.one * ( z / defaultZoom ) );
				child.localScale = new Vector3( z, z, 1.0f );
			}

			// zoom is updated last because the loop above needs the old value.
			zoom = z;
		}
	}

	public bool ShowRemover
	{
		get
		{
			return remover.gameObject.activeSelf;
		}
		set
		{
			remover.gameObject.SetActive( value );
		}
	}

	public Transform Remover
	{
		get
		{
			return remover;
		}
	}

	public void AddItem( Renderer item, int id )
	{
		SetMaterial( item, id );
		itemList.Add( new KeyValuePair<Renderer, int>( item, id ) );
	}

	public void SetMaterial( Renderer item, int id )
	{
		item.material.SetMatrix( "_WorldToScreen", transform.worldToLocalMatrix );
		item.material.SetVector( "_AABB", new Vector4( aabb.x, aabb.y, 0.0f, 0.0f ) );
		// The screen uses id 0, node renderers use 1 to 3 and the remover uses 5, so that is the
		// order they draw in.
		item.material.renderQueue = fixedRenderQueue + id;
	}

	private void Awake()
	{
		context = GetComponent<NodeContext>();
		remover = transform.FindChild( "Remove" );
		ShowRemover = false;
		// The material's starting tiling, captured once, is the base that every zoom and pan
		// multiplies.
		scale = renderer.material.mainTextureScale;
	}

	public override void Start()
	{
		base.Start();

		AddItem( renderer, 0 );
		AddItem( remover.renderer, 5 );
	}

	public void Open()
	{
		aabb = new Vector2( 0.5f, 0.0f );
		target = Vector2.one * 0.5f;
		// Resetting timer restarts the growth of the lerp factor used in LateUpdate.
		timer = 0.0f;

		AudioManager.Instance.openInterface.Play();
	}

	public void Close()
	{
		// Close does nothing while already closing or closed, so the sound plays once.
		if ( target != new Vector2( 0.5f, 0.0f ) )
		{
			target = new Vector2( 0.5f, 0.0f );
			timer = 0.0f;

			AudioManager.Instance.closeInterface.Play( 1.0f, 1.0f, transform.position );
		}
	}

	private void Refresh()
	{
		for ( int i = 0; i < transform.childCount; i++ )
		{
			var child = transform.GetChild( i );
			if ( child == remover )
				continue;

			child.localScale = new Vector3( zoom, zoom, 1.0f );
		}
	}

	// Determine if we're panning. Panning occurs if mouse is held down on the a node screen panning area.
	private bool Panning()
	{
		return GamePad.ClickHold && !GameManager.Instance.Paused // Mouse is held down and we are not in a menu.
			&& ( selected || context.HasSelection ); // We are panning the node screen area or editing a node.
	}

	// Per-frame logic.
	private void LateUpdate()
	{
		timer += Time.deltaTime;
		// timer is used as the lerp factor, so aabb closes in faster as time passes and reaches
		// target once a second has elapsed.
		timer = Mathf.Clamp01( timer );

		// Determine if the node context has become visible or invisible.
		if ( ScreenManager.AnyActive() && !ScreenManager.IsActive( context ) )
			Close();

		float t = timer;

		aabb = Vector2.Lerp( aabb, target, t );
		// Reaching the closed frame hides the whole screen.
		if ( aabb == new Vector2( 0.5f, 0.0f ) ) // Object should open or close.
			gameObject.SetActive( false );

		for ( int i = 0; i < itemList.Count; i++ )
		{
			if ( itemList[ i ].Key == null )
			{
				// Destroyed renderers are dropped, and i-- makes sure the item shifted into this
				// slot is still checked.
				itemList.RemoveAt( i );
				i--;
			}
		}

		// _WorldToScreen and _AABB only change when the screen moves or the frame animates, so
		// materials are refreshed only then.
		if ( positionLastFrame != transform.position || aabb != target ) // We can see some animation going on.
			foreach ( var kvp in itemList )
				SetMaterial( kvp.Key, kvp.Value );

		positionLastFrame = transform.position;

		// Deal with zooming and panning.
		RaycastHit hit;
		bool success = collider.Raycast( MainCamera.Instance.ViewRay, out hit, 20.0f );
		if ( success || panning )
		{
			float tempZoom = Mathf.Clamp( zoom + Input.GetAxis( "Mouse ScrollWheel" ) * zoomSpeed, minZoom, maxZoom ); // Scroll wheel zooming.
			if ( tempZoom != zoom )
				Zoom = ( tempZoom - minZoom ) / ( maxZoom - minZoom );

			// At the start of a pan, the grab point on the screen plane is stored in local
			// coordinates.
			if ( Panning() && !panning )
			{
				panning = true;

				float distance = float.PositiveInfinity;
				Plane plane = new Plane( transform.forward, transform.position );
				plane.Raycast( MainCamera.Instance.ViewRay, out distance );
				offset = transform.InverseTransformPoint( MainCamera.Instance.ViewRay.GetPoint( distance ) );
			}
		}

		if ( panning )
		{
			if ( !Panning() ) // GamePad.ClickUp.
			{
				panning = false;
			}

			float distance = float.PositiveInfinity;
			Plane plane = new Plane( transform.forward, transform.position );
			plane.Raycast( MainCamera.Instance.ViewRay, out distance );
			Vector3 pos = transform.InverseTransformPoint( MainCamera.Instance.ViewRay.GetPoint( distance ) );
			// The change since last frame moves both the children and the texture centre, scaled
			// by the current tiling, so they move together.
			float newX = pos.x - offset.x;
			float newY = pos.y - offset.y;
			offset = pos;

			Vector2 s = scale * ( defaultZoom / zoom );
			centre += new Vector3( newX * s.x, newY * s.y, 0.0f );
			renderer.material.mainTextureOffset = new Vector2( ( s.x - 1.0f ) * -0.5f - centre.x, ( s.y - 1.0f ) * -0.5f - centre.y );

			for ( int i = 0; i < transform.childCount; i++ )
			{
				var child = transform.GetChild( i );
				if ( child == remover )
					continue;

				NodeImpl impl = child.GetComponent<NodeImpl>();
				if ( impl != null )
					impl.Model.GetComponent<NodeController>().Placed = true; // Avoid spring animation.

				child.localPosition += new Vector3( newX, newY, 0.0f );
			}
		}

		// Every non-remover child is forced back to the current zoom scale each frame.
		Refresh();
	}

	// Draw lines up to view bounds.
	public void OnRenderObject()
	{
		// Draws the four edges of the rectangle with half-extents aabb in the screen's local
		// space.
		Material lineMat = Resources.Load( "line_mat" ) as Material;

		lineMat.SetPass( 0 );
		GL.PushMatrix();
		GL.MultMatrix( transform.localToWorldMatrix );
		GL.Begin( GL.LINES );
		GL.Vertex3( aabb.x, aabb.y, 0.0f );
		GL.Vertex3( -aabb.x, aabb.y, 0.0f );
		GL.Vertex3( aabb.x, -aabb.y, 0.0f );
		GL.Vertex3( -aabb.x, -aabb.y, 0.0f );
		GL.Vertex3( aabb.x, aabb.y, 0.0f );
		GL.Vertex3( aabb.x, -aabb.y, 0.0f );
		GL.Vertex3( -aabb.x, aabb.y, 0.0f );
		GL.Vertex3( -aabb.x, -aabb.y, 0.0f );
		GL.End();
		GL.PopMatrix();
	}

	public override void OnRayMouseOver()
	{
		// Hovering counts as selected only while the cursor is shown.
		selected = MainCamera.Instance.ShowCursor;
		MainCamera.Instance.CanPan = true;
	}

	public override void OnRayMouseExit()
	{
		selected = false;
		MainCamera.Instance.CanPan = false;
	}
}

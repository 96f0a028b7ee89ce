// NodeUtils.cs

using UnityEngine;


/// <summary>
/// Shared node helpers. They provide tint colours that differ only in alpha, material setup
/// matching NodeScreen's render queue base, dragging on an object's own plane, and hover scaling
/// for connectors.
/// </summary>
public static class NodeUtils
{
	private static Color light = new Color( 0.0f, 0.0f, 0.0f, 0.04f );
	private static Color medium = new Color( 0.0f, 0.0f, 0.0f, 0.425f );
	private static Color dark = new Color( 0.0f, 0.0f, 0.0f, 0.875f );
	private static int fixedRenderQueue = 3000;
	public static Color GrayedOutColor { get { return light; } }
	public static Color LockedColor { get { return medium; } }
	public static Color DefaultColor { get { return dark; } }

	public static void SetNodeMaterial( Renderer renderer, Transform transform, int renderQueue )
	{
		renderer.material.SetMatrix( "_WorldToScreen", transform.worldToLocalMatrix );
		renderer.material.renderQueue = fixedRenderQueue + renderQueue;
	}

	public static Vector3 GetOffset( Transform transform )
	{
		Plane plane = new Plane( transform.forward, transform.position );
		float distance;
		// The Raycast result is not checked; distance is used as written.
		plane.Raycast( MainCamera.Instance.ViewRay, out distance );

		// This offset, taken at drag start and passed to DragAlongPlane, keeps the grab point
		// fixed relative to the view ray.
		return transform.position - MainCamera.Instance.ViewRay.GetPoint( distance );
	}

	public static void DragAlongPlane( Transform transform, Vector3 offset )
	{
		Plane plane = new Plane( transform.forward, transform.position );
		float distance;
		plane.Raycast( MainCamera.Instance.ViewRay, out distance );

		transform.position = MainCamera.Instance.ViewRay.GetPoint( distance ) + offset;
		// Local z is zeroed so the dragged object stays flat against its parent.
		transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, 0.0f );
	}

	public static Vector3 GetConnectorScale( RayGameObject o, bool force = false )
	{
		float t = Time.smoothDeltaTime * 12.0f;
		// Hovered or forced connectors head for scale 0.25, others for 0.2. They approach it at 12
		// times the smoothed frame time per frame.
		Vector3 scale = o.MouseOver || force ? Vector3.one * 0.25f : Vector3.one * 0.2f;
		return Vector3.Lerp( o.transform.localScale, scale, t );
	}
}

// RendererExtension.cs

using UnityEngine;


/// <summary>
/// Renderer helpers: a test of the bounds against a camera's frustum, and a colour setter.
/// </summary>
static public class RendererExtension
{
	static public bool IsWithinFrustrum( this Renderer renderer, Camera camera )
	{
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes( camera );
		return GeometryUtility.TestPlanesAABB( planes, renderer.bounds );
	}

	static public void SetMaterialColor( this Renderer renderer, Color color )
	{
		// The colour is only written when it differs from the current one.
		if ( renderer.material.color != color )
			renderer.material.color = color;
	}
}

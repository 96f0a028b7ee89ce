using UnityEngine;

/// <summary>
/// Screen glitch shown while the player respawns; intensity 0 is no glitch.
/// </summary>
public class GlitchEffect : ImageEffectBase
{
	public float intensity;

	void OnRenderImage( RenderTexture source, RenderTexture destination )
	{
		material.SetFloat( "_Intensity", intensity );
		Graphics.Blit( source, destination, material );
	}
}

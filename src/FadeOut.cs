/*
 * Image effect that blits every frame through its material, passing Fade clamped to 0..1 as _Fade;
 * Fade starts at 1.
 */
using UnityEngine;

public class FadeOut : ImageEffectBase
{
  public float Fade
  {
    get;
    set;
  }

  void Awake()
  {
    Fade = 1.0f;
  }

  void OnRenderImage (RenderTexture source, RenderTexture destination)
  {
    material.SetFloat("_Fade", Mathf.Clamp01(Fade));
    Graphics.Blit(source, destination, material);
  }
}

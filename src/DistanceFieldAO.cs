/*
 * Switches distance-field ambient occlusion on or off from the quality settings. When it is on,
 * Start attaches a DynamicAO to every Platform-tagged object, and each one uploads its
 * nearby-object data before every render of this camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class DistanceFieldAO : MonoBehaviour
{
    DynamicAO[] renderers = new DynamicAO[0];

    public static bool Enabled
    {
        get { return QualitySettings.pixelLightCount == 4; }
    }

    void Awake()
    {
        // Unity skips shader LODs above the global maximum, so a subshader at LOD 1000 is used
        // only while Enabled is true.
        Shader.globalMaximumLOD = DistanceFieldAO.Enabled ? 1000 : 999;
    }

    void Start()
    {
        if (Enabled)
        {
            List<GameObject> renderers = new List<GameObject>(
                GameObject.FindGameObjectsWithTag(Tag.Platform.ToString())
            );

            this.renderers = new DynamicAO[renderers.Count];
            for (int i = 0; i < this.renderers.Length; i++)
            {
                this.renderers[i] = renderers[i].AddComponent<DynamicAO>();
            }
        }
    }

    void OnPreRender()
    {
        if (Enabled)
        {
            foreach (DynamicAO renderer in renderers)
            {
                renderer.UploadShaderInfo();
            }
        }
    }
}

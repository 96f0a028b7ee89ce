/*
 * Moves the shared Sky object to each rendering camera's position just before culling.
 */
using UnityEngine;

public class RenderSkybox : MonoBehaviour
{
    static Transform skybox = null;

    void Start()
    {
        if (skybox == null)
        {
            skybox = GameObject.Find("Sky").transform;
        }
    }

    void OnPreCull()
    {
        skybox.transform.position = transform.position;
    }
}

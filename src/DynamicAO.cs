/*
 * Feeds one renderer's AO material with the positions and half-extents of up to 16 nearby
 * colliders, refreshing them when marked Dirty or when the player is within range of a non-Tile
 * object.
 */
using UnityEngine;

public class DynamicAO : MonoBehaviour
{
    const int maxObjects = 16;
    const float sqrtTwo = 1.4142135f;
    const float updateDistance = 120f;
    static string[] positionIds = { "_Position00", "_Position01", "_Position02", "_Position03", "_Position04", "_Position05", "_Position06", "_Position07",
                                    "_Position08", "_Position09", "_Position10", "_Position11", "_Position12", "_Position13", "_Position14", "_Position15" };
    static string[] scaleIds = { "_Scale00", "_Scale01", "_Scale02", "_Scale03", "_Scale04", "_Scale05", "_Scale06", "_Scale07",
                                 "_Scale08", "_Scale09", "_Scale10", "_Scale11", "_Scale12", "_Scale13", "_Scale14", "_Scale15" };

    public bool Dirty { get; set; }

    Color color = new Color(0.439216f, 0.588235f, 0.713725f, 1f);
    Collider[] colliders = new Collider[0];
    float boundingSphere;
    bool isDynamic;

    void Awake()
    {
        // Starts dirty so the first UploadShaderInfo always fills the slots.
        Dirty = true;
        renderer.material.SetColor("_AO", color);
        isDynamic = name != "Tile";
        Vector3 ext = renderer.bounds.extents;
        float biggestDimension = Mathf.Max(Mathf.Max(ext.x, ext.y), ext.z);
        // Search radius, e.g. extents (2,1,3) give 1.4142*3+5 ≈ 9.24.
        boundingSphere = sqrtTwo * biggestDimension + 5;
    }

    public void UploadShaderInfo()
    {
        // An object named Tile never counts as close, so it refreshes only when Dirty.
        bool close = collider.DistanceToPoint(PlayerController.Instance.transform.position) < updateDistance && isDynamic;

        if (Dirty || close)
        {
            colliders = Physics.OverlapSphere(transform.position, boundingSphere);

            int targets = 0;
            // i counts filled shader slots and targets walks the colliders; a skipped collider
            // advances only targets, so it uses up no slot.
            for (int i = 0; i < maxObjects; targets++)
            {
                Vector3 position = Vector3.zero;
                Vector3 scale = Vector3.zero;

                // Once the colliders run out, the remaining slots get zero position and scale.
                if (targets < colliders.Length)
                {
                    string tag = colliders[targets].name;
                    // Filters by the collider's object name compared with the Tag names.
                    if (tag != Tag.Platform.ToString()
                        && tag != Tag.Cube.ToString()
                        && tag != Tag.Tile.ToString()
                        && tag != Tag.Object.ToString())
                    {
                        continue;
                    }

                    position = colliders[targets].transform.position;
                    scale = colliders[targets].bounds.extents;
                }

                renderer.material.SetVector(positionIds[i], new Vector4(position.x, position.y, position.z, 0));
                renderer.material.SetVector(scaleIds[i], new Vector4(scale.x, scale.y, scale.z, 0));

                i++;
            }

            Dirty = false;
        }

    }
}

/*
 * Builds a line of 3D text from per-character meshes under a parent transform, first removing the
 * parent's existing children. Each character becomes a cube primitive whose mesh and material come
 * from the scene's GameFont. Characters are laid out left to right by their rendered width, and
 * the finished line is shifted so it is centred on the parent.
 */
using UnityEngine;

public class GameFont : MonoBehaviour
{
    static GameFont inst = null;
    /// <summary>
    /// Looks up the scene's GameFont on first use and caches it.
    /// </summary>
    public static GameFont Instance { get { if (inst == null) inst = (GameFont)FindObjectOfType(typeof(GameFont)); return inst; } }

    public Mesh[] numbers, characters;
    public Material material;

	public static void AddTextMeshes(Transform parent, string text)
    {
        var children = parent.GetComponentsInChildren<Transform>();
        foreach (var child in children)
        {
            if (child == parent)
                continue;

            // Destroy works only in play mode; in the editor the children are removed at once with
            // DestroyImmediate.
            if (Application.isPlaying)
                Destroy(child.gameObject);
            else
                DestroyImmediate(child.gameObject);
        }

        float pos = 0;
        for (int i = 0; i < text.Length; ++i)
        {
            // Character codes above 127 use mesh 127.
            int code = Mathf.Clamp((int)text[i], 0, 127);
            if (code == ' ')
            {
                pos += 0.25f * 6;
                continue;
            }

            var charTransform = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
            charTransform.parent = parent;
            charTransform.name = "Quad";
            charTransform.GetComponent<MeshFilter>().mesh = Instance.characters[code];
            charTransform.renderer.material = Instance.material;

            var bounds = charTransform.renderer.bounds;
            var width = bounds.size.x;
            var advance = width + 0.5f;
            // Each glyph sits in the middle of its advance. For two glyphs 1 unit wide, each
            // advance is 1.5, the centres are 0.75 and 2.25, and pos ends at 3.0.
            var posAdjust = pos + 0.5f * advance;
            pos += advance;

            charTransform.localPosition = Vector3.right * posAdjust;
            charTransform.localRotation = Quaternion.identity;
            ((BoxCollider)charTransform.collider).size = new Vector3(width, 3.5f, 1.0f);
        }

        // Subtracting half the total advance (1.5 in that example) moves the centres to -0.75 and
        // 0.75.
        var centerOffset = Vector3.right * 0.5f * pos;
        foreach (Transform child in parent)
        {
            child.localPosition -= centerOffset;
        }
    }
}

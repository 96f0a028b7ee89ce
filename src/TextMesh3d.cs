using UnityEngine;

/// <summary>
/// TextMesh3d is a component that holds a text
/// </summary>
public class TextMesh3d : MonoBehaviour
{
    /// <summary>
    /// This only holds the text. Nothing in this class draws it.
    /// </summary>
    public string text = string.Empty;
}

using UnityEngine;

/// <summary>
/// allow api to manipulate socket data types
/// base does not contain it
/// </summary>
public interface ITyped
{
	string Type { get; set; }
}

/// <summary>
/// connector model represents each additional node connector
/// in veery unique node of the application
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class ConnectorModel : MonoBehaviour
{
    /// <summary>
    /// This is set from outside through IsHovered. Nothing in this class sets it.
    /// </summary>
    bool isHovered = false; /// true when the mouse is adding this

    public bool IsHovered
    {
        get { return isHovered; }
        set { isHovered = value; }
    }

    /// each node has its parent node to determine parialization
    public NodeModel GUINode { get; set; }

    /// every connector has a target from another controller
    public virtual ConnectorModel Target { get; set; }

    /// every connector has a reference type provided by markp
    protected string type = string.Empty;
    public virtual string Type
    {
        get { return type; }
        set { type = value; }
    }

    private string text = "none";
    public string Text { get { return text; } set { text = value; } }

    /// cnnectors store whether there node is locked
    public bool Locked
    {
        // GUINode must be set, and must carry a NodeController, before this is read.
        get { return GUINode.GetComponent<NodeController>().Locked; }
    }

    public bool IsGeneric { get; set; }

    /// the known connector type names
    private string[] types = { "Number", "Vector", "Bool", "Object", "Generic" };

    protected int TypeToId(string type)
    {
        for (int i = 0; i < types.Length; i++)
        {
            if (types[i] == type) return i;
        }

        // Unknown names, including case mismatches, map to 0, the same id as "Number".
        return 0;
    }
}

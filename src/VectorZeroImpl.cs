// VectorZeroImpl.cs

public class VectorZeroImpl : NodeImpl 
{
	/// <summary>
	/// Loads the constant zero vector as this node's value.
	/// </summary>
	public override void Begin()
	{
		Load( UnityEngine.Vector3.zero );
	}
}

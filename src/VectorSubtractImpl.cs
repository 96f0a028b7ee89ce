// VectorSubtractImpl.cs

using UnityEngine;


/// <summary>
/// Node whose output is the first vector minus the second.
/// </summary>
public class VectorSubtractImpl : NodeImpl 
{
	public override void Begin()
	{
		Load( ( Vector3 x, Vector3 y ) => x - y );
	}
}

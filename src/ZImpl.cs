// ZImpl.cs

using UnityEngine;


/// <summary>
/// Node that takes a vector and outputs its z component.
/// </summary>
public class ZImpl : NodeImpl 
{
	public override void Begin()
	{
		Load( ( Vector3 v ) => v.z );
	}
}

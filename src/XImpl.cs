// XImpl.cs

using UnityEngine;


/// <summary>
/// Node that takes a vector and outputs its x component.
/// </summary>
public class XImpl : NodeImpl 
{
	public override void Begin()
	{
		Load( ( Vector3 v ) => v.x );
	}
}

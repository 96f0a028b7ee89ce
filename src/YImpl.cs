// YImpl.cs

using UnityEngine;


/// <summary>
/// Node that takes a vector and outputs its y component.
/// </summary>
public class YImpl : NodeImpl 
{
	public override void Begin()
	{
		Load( ( Vector3 v ) => v.y );
	}
}

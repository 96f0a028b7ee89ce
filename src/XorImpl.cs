// XorImpl.cs

using UnityEngine;


/// <summary>
/// Node outputting true when exactly one of two booleans is true.
/// </summary>
public class XorImpl : NodeImpl 
{
	public override void Begin()
	{
		Load( ( bool x, bool y ) => x ^ y );
	}
}

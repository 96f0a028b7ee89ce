using UnityEngine;

/// <summary>
/// Component-wise helpers for vectors, and transform setters that assign at once.
/// </summary>
public static class Vector3Ext
{
	public static Vector3 Abs( this Vector3 v )
	{
		return new Vector3( Mathf.Abs( v.x ), Mathf.Abs( v.y ), Mathf.Abs( v.z ) );
	}

	public static Vector3 Floor( this Vector3 v )
	{
		return new Vector3( Mathf.Floor( v.x ), Mathf.Floor( v.y ), Mathf.Floor( v.z ) );
	}

	// NaN and infinite components become 0; the others are clamped to plus or minus limit.
	public static Vector3 MakeValid( this Vector3 v, float limit )
	{
		for ( int i = 0; i < 3; i++ )
			v[ i ] = float.IsNaN( v[ i ] ) || float.IsInfinity( v[ i ] ) ? 0.0f : Mathf.Clamp( v[ i ], -limit, limit );
		return v;
	}

	public static Vector3 SetX( this Vector3 v, float x )
	{
		return new Vector3( x, v.y, v.z );
	}

	public static Vector3 SetY( this Vector3 v, float y )
	{
		return new Vector3( v.x, y, v.z );
	}

	public static Vector3 SetZ( this Vector3 v, float z )
	{
		return new Vector3( v.x, v.y, z );
	}

	public static void SetLocalScale( this Transform t, Vector3 scale )
	{
		t.localScale = scale;
	}

	public static void SetPosition( this Transform t, Vector3 position )
	{
		t.position = position;
	}

	public static void SetLocalPosition( this Transform t, Vector3 position )
	{
		t.localPosition = position;
	}
}

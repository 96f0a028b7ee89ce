// MathfExt.cs

using UnityEngine;


/// <summary>
/// Small float and vector helpers.
/// </summary>
public static class MathfExt
{
	public static float Frac( float x )
	{
		// The int cast truncates toward zero, so Frac(-1.25) is -0.25, not 0.75.
		return x - ( int ) x;
	}

	public static bool ApproxEq( Vector3 vec0, Vector3 vec1, float epsilon )
	{
		for ( int i = 0; i < 3; i++ )
			if ( Mathf.Abs( vec0[ i ] - vec1[ i ] ) > epsilon )
				return false;

		return true;
	}
}

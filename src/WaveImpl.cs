// WaveImpl.cs

using UnityEngine;


/// <summary>
/// Node outputting a sine wave remapped to 0..1 over time.
/// </summary>
public class WaveImpl : NodeImpl
{
	public override void Begin()
	{
		Load( () => ( Mathf.Sin( Time.time ) + 1.0f ) * 0.5f );
	}
}

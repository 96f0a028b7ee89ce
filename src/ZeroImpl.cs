// ZeroImpl.cs

public class ZeroImpl : NodeImpl 
{
	public override void Begin()
	{
		// default(float) is 0, which also makes the output type float.
		Load( default( float ) );
	}
}

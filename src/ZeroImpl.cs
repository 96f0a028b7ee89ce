// ZeroImpl.cs

public class ZeroImpl : NodeImpl 
{
	public override void Begin()
	{
		// A float constant, so the output type is a number.
		Load( 0f );
	}
}

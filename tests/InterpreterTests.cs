using Script;
using Xunit;

// The engine stand-in is one shared world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InterpreterTests
{
	[Fact]
	public void RunsNodesAfterTheirInputsAndPassesNullDownstream()
	{
		var two = new Constant<float>(2f);
		var three = new Constant<float>(3f);
		var add = new Function<float, float, float>((x, y) => x + y) { InputNodes = new Node[] { two, three } };
		var negate = new Function<float, float>(x => -x) { InputNodes = new Node[] { add } };
		var halfWired = new Function<float, float, float>((x, y) => x * y) { InputNodes = new Node[] { two, null } };
		var after = new Function<float, float>(x => x + 1f) { InputNodes = new Node[] { halfWired } };

		// Listed with every node before its inputs.
		var context = new Context { Nodes = new Node[] { after, negate, halfWired, add, three, two } };
		context.RunInterpreter();

		Assert.Equal(-5f, negate.Value);
		Assert.False(halfWired.HasValue);
		Assert.False(after.HasValue);
		Assert.All(context.Nodes, n => Assert.Equal(1u, n.Step));
	}
}

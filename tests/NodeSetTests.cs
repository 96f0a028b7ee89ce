/*
 * Finds each of the 105 NodeImpl subclasses and loads the Resources prefab named Functions/Node
 * plus the class name without its last four characters. It checks that the prefab carries that
 * exact type and that each one builds a Node on one shared empty screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class NodeSetTests
{
	[Fact]
	public void EveryNodeTypeHasAPrefabThatBuildsOnAScreen()
	{
		World.Load(1);
		NodeContext screen = ScreenManager.CreateScreen(new GameObject("Holder").transform, World.Program("test_empty"));
		var types = typeof(NodeImpl).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(NodeImpl))).ToArray();
		Assert.Equal(105, types.Length);
		foreach (System.Type type in types)
		{
			GameObject prefab = (GameObject)Resources.Load("Functions/Node" + type.Name.Substring(0, type.Name.Length - 4));
			Assert.IsType(type, prefab.GetComponent<NodeImpl>());
			Assert.NotNull(screen.CreateNewInstance(prefab.transform).GetComponent<NodeImpl>().Node);
		}
		World.Frames(5);
	}
}

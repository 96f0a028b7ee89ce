/*
 * Checks the console buffer and the scene's movers in level 1. The console keeps only its newest
 * 20 messages. The spinner, bobbing platform, wrapping platform machine and pillars are each
 * checked after fixed frame counts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WorldTests
{
	[Fact]
	public void ConsoleKeepsTheLastTwentyMessages()
	{
		World.Load(1);
		for (int i = 0; i < 25; i++)
			Console.Write("message " + i);
		// The buffer is a private instance field read through reflection. Of 25 writes, messages 5
		// to 24 remain, oldest first.
		List<string> kept = (List<string>)typeof(Console).GetField("mMessageBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Console.Instance);
		Assert.Equal(20, kept.Count);
		Assert.Equal("message 5", kept[0]);
		Assert.Equal("message 24", kept[19]);
	}

	[Fact]
	public void MoversSpinBobWrapAndCombine()
	{
		World.Load(1);
		Transform spinner = GameObject.Find("Spinner").transform;
		Transform platform = GameObject.Find("Platform").transform;
		Transform machine = GameObject.Find("PlatformMachine").transform;
		World.Frames(10);
		// The spinner turns 20 degrees per second of game time, wrapped into 0 to 360 and applied
		// about y, then about x.
		float angle = Mathf.Repeat(Time.time * 20f, 360f);
		Assert.True(spinner.rotation == Quaternion.Euler(0f, angle, 0f) * Quaternion.Euler(angle, 0f, 0f));
		float height = platform.position.y;

		World.Frames(80);
		Assert.NotEqual(height, platform.position.y);
		Assert.InRange(platform.position.y, 0.5f, 2.5f);
		// Exactly one machine child lies beyond -20 in x, and that one has an x scale under 5.
		Transform wrapped = machine.Cast<Transform>().Single(c => c.localPosition.x < -20f);
		Assert.True(wrapped.localScale.x < 5f);
		Assert.All(machine.Cast<Transform>(), c => Assert.InRange(c.localPosition.x, -25f, 27.5f));

		GameObject pillars = GameObject.Find("Pillars");
		Assert.True(pillars.activeSelf);
		Assert.All(pillars.transform.Cast<Transform>(), c => Assert.False(c.gameObject.activeSelf));
		Assert.Equal(48, pillars.GetComponent<MeshFilter>().sharedMesh.vertices.Length);
	}
}

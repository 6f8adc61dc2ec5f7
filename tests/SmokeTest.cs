using UnityEngine;
using Xunit;

public class SmokeTest : GameTest
{
	[Fact]
	public void levelLoads() {
		load("world 1-1");
		Assert.Equal("60", find<UnityEngine.UI.Text>("Time").text);
		Assert.Empty(Engine.errors);
	}
}

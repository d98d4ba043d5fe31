using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void SceneStarts()
	{
		MainScene scene = Play();
		Assert.Equal(100f, scene.generator.baddie.health);
	}
}

using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootReachesTitle()
	{
		Harness.Start();
		Assert.True(Harness.Scene("SceneTitle", 30f));
	}
}

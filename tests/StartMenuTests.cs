using UnityEngine;
using Xunit;

public class StartMenuTests
{
	[Fact]
	public void StartSceneOpensTheLoginPanel()
	{
		Boot.Start();
		Assert.NotNull(Boot.Find("LoginPanel(Clone)"));
	}
}

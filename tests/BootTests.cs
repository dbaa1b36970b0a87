using Xunit;
using UnityEngine;

public class BootTests : GameTest
{
	[Fact]
	public void BootLoadsPlayAndShowsPackageScene()
	{
		Assert.True(Logged("LoadCompleteTime"));
		Assert.Equal("PackageScene", Scene.CurrentSceneName());
		Assert.NotNull(PriveLio.Context.UncleBill);
		Assert.NotNull(PriveLio.Context.BADManager);
		Assert.True(Scene.IsPopupOpen("TutorialPopup"));
		Assert.DoesNotContain(Engine.Log, l => l.StartsWith("Error"));
	}
}

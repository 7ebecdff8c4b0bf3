using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
	[Fact]
	public void GameStartsOnStageSelect()
	{
		SystemScene sys = StartGame();
		Assert.Equal("stgSelect", sys.CurrentSceneName);
		Assert.Contains("[stgSelect_stage0] Unlock", GUI.LastLabel);
	}
}

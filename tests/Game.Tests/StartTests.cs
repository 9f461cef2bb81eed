/*
 * Boots a fresh GameRun and checks the loader log lines, the launch screen with its PlayButton,
 * and that Firebase analytics collection is switched on in its log.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void GameBootsThroughTheLoaderToTheLaunchScreen()
	{
		var run = new GameRun();
		string output = run.Play("show");

		Assert.Contains("Platform initialized: PlatformSteam", output);
		Assert.Contains("Resolution at load:", output);
		Assert.Contains("Loading UI Scene", output);
		Assert.StartsWith("state: LaunchScreen", GameRun.Last(output, "state:"));
		Assert.Contains("[PlayButton]", GameRun.Last(output, "LaunchScreen:"));
		Assert.Contains("SetAnalyticsCollectionEnabled True", File.ReadAllText(run.Path("analytics-firebase.log")));
	}
}

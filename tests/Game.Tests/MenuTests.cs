/*
 * Drives the game through GameRun command scripts and checks the menu screens each "show" prints
 * for the launch, pause, exit and debug gem-cheat flows, then exercises UIScreen_Dialog directly
 * in process. Output is split on "\nstate: ", so index 0 holds everything before the first show
 * and index n holds the dump of the n-th show. A second Play on the same GameRun starts the game
 * again over the files the first Play left behind.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void LaunchPauseAndExitMenusFollowTheGameState()
	{
		var run = new GameRun();
		// The first PlayButton click lands while PrivacyScreen still covers it and is refused with
		// an error, which is why PlayButton is clicked again once the privacy and patch-notes
		// screens are closed.
		string output = run.Play("show", "click PlayButton", "click AcceptPrivacyButton", "click ClosePatchNotesButton", "click PlayButton", "wait 4",
			"click PauseButton", "show", "click ResumeButton", "click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 2",
			"key Escape", "show", "click ResumeButton", "show");
		// This start sees the accepted privacy policy and the seen patch notes from the first
		// Play, so neither screen comes up; ExitButton then prints the quit message.
		string again = run.Play("show", "click ExitButton", "show");

		string[] shows = output.Split("\nstate: ");
		Assert.StartsWith("LaunchScreen", shows[1]);
		Assert.Contains("PatchNotesScreen: Title=\"Patch notes\" Notes=\"What's new:", shows[1]);
		Assert.Contains("LaunchScreen: Title=\"Welcome to the garden\" Version=\"Version: 1.0.0\" [PlayButton] [LeaderboardButton]", shows[1]);
		Assert.DoesNotContain("SkipTutorialButton", shows[1]);
		Assert.Contains("PrivacyScreen:", shows[1]);
		Assert.Contains("error: PlayButton is covered by PrivacyScreen", output);
		Assert.StartsWith("Meta (paused)", shows[2]);
		Assert.Contains("MetaScreen:", shows[2]);
		Assert.Contains("PauseScreen: Title=\"Paused\" [ResumeButton] [MainMenuButton] [BugReportButton]", shows[2]);
		// The pause menu on the meta screen has no FinishGardenButton; it is only offered once a
		// round is playing.
		Assert.StartsWith("Playing (paused)", shows[3]);
		Assert.Contains("PauseScreen: Title=\"Paused\" [ResumeButton] [MainMenuButton] [FinishGardenButton] [BugReportButton]", shows[3]);
		Assert.StartsWith("Playing,", shows[4]);
		Assert.DoesNotContain("PauseScreen:", shows[4]);
		Assert.Contains("PlayingScreen: ScoreCounter=", shows[4]);

		Assert.StartsWith("state: LaunchScreen", GameRun.Last(again, "state:"));
		Assert.DoesNotContain("PatchNotesScreen:", again);
		Assert.DoesNotContain("PrivacyScreen:", again);
		Assert.Contains("Quitting..", again);
		// The script holds two shows but only one state line may appear, so nothing is printed
		// after ExitButton.
		Assert.Single(again.Split('\n'), l => l.StartsWith("state:"));
	}

	[Fact]
	public void GemsCheatAddsRedGemsToTheMetaInventoryAfterItsSequenceOnly()
	{
		// The 0, 2 pair is not the cheat sequence and leaves the inventory empty; only the 0, 1, 3
		// sequence adds twenty red gems to slot 0.
		string output = new GameRun(debugBuild: true).Play(GameRun.Welcome, "click GemCheat0", "click GemCheat2", "wait 1", "show",
			"click GemCheat0", "click GemCheat1", "click GemCheat3", "wait 1", "show");

		string[] shows = output.Split("\nstate: ");
		Assert.Contains("meta inventory: empty", shows[1]);
		Assert.Contains("meta inventory: 0:RedTriGemPickup x20", shows[2]);
	}

	[Fact]
	public void DialogOkRunsOnlyTheCallbackOfTheDialogShownLast()
	{
		InProcess.Reset();
		var dialog = new GameObject("Dialog").AddComponent<UIScreen_Dialog>();
		dialog.mMessage = new GameObject("Message").AddComponent<Text>();
		dialog.mRoot = new GameObject("Root");
		dialog.mButton = new GameObject("Ok");
		string ran = "";

		// Each ShowDialog replaces the callback, so the second OK must run only "second" and must
		// not run "first" again.
		dialog.ShowDialog("first", "OK", () => ran += "first ", 0);
		dialog.BTN_OK();
		dialog.ShowDialog("second", "OK", () => ran += "second ", 0);
		dialog.BTN_OK();

		Assert.Equal("first second ", ran);
		// BTN_OK hides the dialog root after running the callback.
		Assert.False(dialog.mRoot.activeSelf);
	}
}

/*
 * Plays whole sessions through GameRun and checks what lands in the two analytics logs and in the
 * save file. The first test reads the score and gem count from the last game-over tally line. It
 * expects those numbers on the single round-end entry of each log. The second test checks the
 * playtime saved when exiting from the pause screen. The third runs one round twice, once from a
 * script file and once typed slowly, and compares the round time each run logged.
 */
using System.IO;
using System.Linq;
using Xunit;

public class AnalyticsTests
{
	[Fact]
	public void BootScreensUnlocksAndRoundStatsReachBothServices()
	{
		var run = new GameRun();
		// Five turns; an egg's extra turn leaves the round to be finished from the pause screen.
		var turns = Enumerable.Repeat(new[] { "click GrowButton", "wait 3" }, 5).SelectMany(c => c);
		string output = run.Play(GameRun.Welcome.Concat(new[] { "key L", "key O", "key V", "key E",
			"click PlayButton", "wait 4", "click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 3", "drag RollingStone Dirt", "wait 1" })
			.Concat(turns).Concat(new[] { "key Escape", "click FinishGardenButton", "wait 20", "show" }).ToArray());

		// Last picks the final GameOverScreen line, and the value is cut between FinalScore=" and
		// the next quote, so it is the text exactly as displayed.
		string score = GameRun.Last(output, "GameOverScreen:").Split("FinalScore=\"")[1].Split('"')[0];
		string gems = GameRun.Last(output, "GameOverScreen:").Split("GemCount=\"")[1].Split('"')[0];
		// Each log line is cut after its first space, dropping whatever precedes it, so the
		// asserts compare from the call name onward.
		string[] firebase = File.ReadAllLines(run.Path("analytics-firebase.log")).Select(l => l.Substring(l.IndexOf(' ') + 1)).ToArray();
		Assert.Equal("SetAnalyticsCollectionEnabled True", firebase[0]);
		Assert.Contains("SetCurrentScreen Meta Evergarden", firebase);
		Assert.Contains("SetCurrentScreen Playing Evergarden", firebase);
		Assert.Contains("SetCurrentScreen GameOver Evergarden", firebase);
		Assert.Contains(firebase, l => l.StartsWith("LogEvent UP_Gazebo playtime_minutes="));
		// Assert.Single fails if the score was posted zero times or more than once, and it returns
		// the line for the field checks below.
		string post = Assert.Single(firebase, l => l.StartsWith("LogEvent post_score "));
		// The spaces on both sides keep score=12 from matching inside a longer entry such as
		// score=120.
		Assert.Contains(" score=" + score + " ", post);
		Assert.Contains(" turnstaken=5 movesmade=1 ", post);

		// Lines are cut from the space before event= onward, so each one starts with its event
		// name.
		string[] unity = File.ReadAllLines(run.Path("analytics-unity.log")).Select(l => l.Substring(l.IndexOf(" event=") + 1)).ToArray();
		Assert.Equal("event=Start_New_Game version=1.0.0", unity[0]);
		Assert.Contains(unity, l => l.StartsWith("event=UP_Gazebo playtime_minutes="));
		string end = Assert.Single(unity, l => l.StartsWith("event=NewRoundEnd "));
		Assert.Contains(" Score=" + score + " ", end);
		Assert.Contains(" TurnsTaken=5 MovesMade=1 ", end);
		Assert.Contains(" Gems=" + gems + " ", end);
	}

	[Fact]
	public void ExitSavesThePlaytimeBeforeTheGameQuits()
	{
		var run = new GameRun();
		run.Play(GameRun.Welcome, "click PlayButton", "wait 20", "key Escape", "click PauseExitButton");
		// Twenty simulated seconds pass in Meta before the exit, and the range of 19 to 21 allows
		// one second either side.
		Assert.InRange(SaveTests.ReadSave(run).intValues["playtimeSeconds"], 19, 21);
	}

	// With --fast, time passes only for the commands: typed slowly or read from a file, a round takes as long.
	[Fact]
	public void RoundTimeIsTheSameHoweverFastTheCommandsArrive()
	{
		string[] round = RoundTests.StartRound.Concat(new[] { "click GrowButton", "wait 3", "key Escape", "click FinishGardenButton", "wait 12" }).ToArray();
		GameRun file = new GameRun(), typed = new GameRun();
		file.Play(round);
		// The same commands are fed on standard input with a 200 ms pause before each, so real
		// time passes between them, which the script run does not have.
		typed.Type(200, round);

		// Takes everything after RoundTIME= on the single NewRoundEnd line, so any fields after it
		// must match as well.
		string RoundTime(GameRun run) => File.ReadAllLines(run.Path("analytics-unity.log")).Single(l => l.Contains(" event=NewRoundEnd ")).Split(" RoundTIME=")[1];
		Assert.Equal(RoundTime(file), RoundTime(typed));
	}
}

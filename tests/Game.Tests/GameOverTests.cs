/*
 * Plays one round and finishes it from the pause screen. It checks the game-over tally, the gem
 * reward, the analytics event, the saved high score, and that Continue returns to the world.
 */
using System.IO;
using System.Linq;
using Xunit;

public class GameOverTests
{
	[Fact]
	public void FinishedGardenIsTalliedIntoScoreAndGemsThenWrapsUpToTheWorld()
	{
		var run = new GameRun();
		string[] shows = run.Play(RoundTests.StartRound.Concat(new[] { "show", "key Escape", "click FinishGardenButton", "wait 12", "show", "click ContinueButton", "wait 3", "show" }).ToArray()).Split("> show");
		// The score is read from the round line shown before finishing, between "score " and the
		// next comma.
		string score = GameRun.Last(shows[1], "round:").Split("score ")[1].Split(',')[0];
		string tally = GameRun.Last(shows[2], "GameOverScreen:");
		// One gem per full hundred of the score minus one: 250 gives 2, 300 gives 2, and 301 gives
		// 3.
		int gems = (int.Parse(score) - 1) / 100;
		// A second start on the same save shows that the gems were kept in the meta inventory.
		string after = run.Play("show");

		Assert.StartsWith("state: GameOver", GameRun.Last(shows[2], "state:"));
		Assert.DoesNotContain("GameplayModesScreen:", shows[2]);
		Assert.Contains($"FinalScore=\"{score}\"", tally);
		Assert.Contains($"GemCount=\"{gems}\"", tally);
		Assert.Contains("Name=\"Plant1\" Count=\"2\" Points=\"20\"", tally);
		Assert.Contains("Name=\"Monolith1\" Count=\"2\" Points=\"100\"", tally);
		Assert.EndsWith($"meta inventory: 0:RedTriGemPickup x{gems}", GameRun.Last(shows[2], "state:"));
		Assert.Contains($"Score={score} ", File.ReadLines(run.Path("analytics-unity.log")).Single(l => l.Contains("event=NewRoundEnd")));
		Assert.StartsWith("state: Meta", GameRun.Last(shows[3], "state:"));
		Assert.Contains("[BoardPlayButton]", GameRun.Last(shows[3], "world:"));
		Assert.EndsWith($"meta inventory: 0:RedTriGemPickup x{gems}", GameRun.Last(after, "state:"));
		Assert.Equal(int.Parse(score), SaveTests.ReadSave(run).intValues["highScore"]);
	}
}

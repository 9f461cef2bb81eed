/*
 * Seeds the leaderboard file under the data path's steam folder and reads the LeaderboardScreen
 * line of each show. Open accepts the welcome steps, then opens and shows the leaderboard; Rows
 * picks that screen's line from the nth show. The last test points two users at one shared store.
 * It expects each user to be ranked by their best tallied round.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

public class LeaderboardTests
{
	static string Open(GameRun run, params string[] more)
	{
		return run.Play(GameRun.Welcome, new[] { "click LeaderboardButton", "wait 1", "show" }.Concat(more).ToArray());
	}

	static string Rows(string output, int show)
	{
		// Splitting on the state header makes index n the text of the nth show.
		return output.Split("\nstate: ")[show].Split('\n').Single(l => l.StartsWith("LeaderboardScreen:"));
	}

	[Fact]
	public void TableOpensAroundThePlayersRankAndPagesUpAndDown()
	{
		var run = new GameRun();
		Directory.CreateDirectory(run.Path("steam"));
		// Twelve players score 1200 down to 100 in steps of 100, with tester eighth at 500.
		File.WriteAllLines(run.Path("steam/leaderboard.txt"), Enumerable.Range(1, 12).Select(i => (i == 8 ? "tester" : "p" + i) + "\t" + (1300 - i * 100)));

		string output = Open(run, "click PageUpButton", "wait 1", "show", "click PageDownButton", "wait 1", "click PageDownButton", "wait 1", "show");

		// The first page is centred on the tester: ranks 6 to 10, two above and two below rank 8.
		Assert.Equal("LeaderboardScreen: Title=\"Leaderboard\" Rank=\"6\" Name=\"p6\" Score=\"700\" Rank=\"7\" Name=\"p7\" Score=\"600\" Rank=\"8\" Name=\"tester\" Score=\"500\""
			+ " Rank=\"9\" Name=\"p9\" Score=\"400\" Rank=\"10\" Name=\"p10\" Score=\"300\" [PageUpButton] [PageDownButton] [CloseLeaderboardButton]", Rows(output, 1));
		string top = Rows(output, 2);
		// Scores get a thousands separator, so 1200 shows as 1,200; the top page has no PageUp
		// button.
		Assert.StartsWith("LeaderboardScreen: Title=\"Leaderboard\" Rank=\"1\" Name=\"p1\" Score=\"1,200\"", top);
		Assert.Contains("Rank=\"5\" Name=\"p5\" Score=\"800\" [PageDownButton] [CloseLeaderboardButton]", top);
		Assert.Equal("LeaderboardScreen: Title=\"Leaderboard\" Rank=\"11\" Name=\"p11\" Score=\"200\" Rank=\"12\" Name=\"p12\" Score=\"100\" [PageUpButton] [CloseLeaderboardButton]", Rows(output, 3));
	}

	[Fact]
	public void PlayerWithoutAScoreSeesTheTableFromTheTop()
	{
		var run = new GameRun();
		Directory.CreateDirectory(run.Path("steam"));
		File.WriteAllLines(run.Path("steam/leaderboard.txt"), new[] { "a\t30", "b\t20", "c\t10" });

		Assert.Equal("LeaderboardScreen: Title=\"Leaderboard\" Rank=\"1\" Name=\"a\" Score=\"30\" Rank=\"2\" Name=\"b\" Score=\"20\" Rank=\"3\" Name=\"c\" Score=\"10\" [CloseLeaderboardButton]",
			Rows(Open(run), 1));
	}

	[Fact]
	public void FailedDownloadShowsTheError()
	{
		var run = new GameRun();
		// A directory in place of the leaderboard file makes reading it fail.
		Directory.CreateDirectory(run.Path("steam/leaderboard.txt"));

		string output = Open(run);

		Assert.Contains("Leaderboard download failed", output);
		Assert.Contains("Name=\"Error\"", Rows(output, 1));
	}

	/// <summary>
	/// Round plays again from the board; Finish ends a round from the pause screen, shows the tally
	/// and continues to the world.
	/// </summary>
	static readonly string[] Round = { "click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 3" };
	static readonly string[] Finish = { "key Escape", "click FinishGardenButton", "wait 12", "show", "click ContinueButton", "wait 3" };

	// The tally's totals of the game-over shows, each checked against the round's own score.
	static int[] Tallies(string output)
	{
		return output.Split("> show").Skip(1).Select(show =>
		{
			string total = GameRun.Last(show, "GameOverScreen:").Split("FinalScore=\"")[1].Split('"')[0];
			// The round line's score must match the tally's total text exactly.
			Assert.Contains(", score " + total + ",", GameRun.Last(show, "round:"));
			// AllowThousands with the invariant culture parses displayed totals such as 1,200.
			return int.Parse(total, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
		}).ToArray();
	}

	[Fact]
	public void RoundsOfTwoUsersReachTheSharedLeaderboardWithTheirTalliedScores()
	{
		string steam = Directory.CreateTempSubdirectory("garden-steam").FullName;
		GameRun ann = new GameRun(), tester = new GameRun();
		ann.Settings["GARDEN_STEAM_USER"] = "ann";
		ann.Settings["GARDEN_STEAM_PATH"] = tester.Settings["GARDEN_STEAM_PATH"] = steam;
		var start = RoundTests.StartRound.Take(4);

		// Ann's first round (powerups unlocked) has water on the board, which the tally does not count, and grown plants.
		string[] water = { "click BoardPlayButton", "wait 3", "drop PowerupInventory 0 BoardInventory", "click StartRoundButton", "wait 3", "drop 0 Dirt", "wait 1" };
		int[] annRounds = Tallies(ann.Play(new[] { "key L", "key O", "key V", "key E" }.Concat(start).Concat(water).Concat(new[] { "click GrowButton", "wait 3", "click GrowButton", "wait 3" })
			.Concat(Finish).Concat(Round).Concat(Finish).ToArray()));
		string output = tester.Play(RoundTests.StartRound.Concat(Finish).Concat(new[] { "click CloseTextButton", "click ModesLeaderboardButton", "wait 1", "show" }).ToArray());
		// The final show is the leaderboard, not a tally, so it is cut off before Tallies parses
		// the rest.
		int testerRound = Tallies(output.Substring(0, output.LastIndexOf("> show")))[0];

		// Each user's best round; the store keeps it when a later round is lower. Tester's own start has its own save.
		var rows = new[] { ("ann", annRounds.Max()), ("tester", testerRound) }.OrderByDescending(r => r.Item2).ToArray();
		// The expected rows are built from the tallies, highest first, with n0 adding thousands
		// separators as the screen does.
		Assert.Equal("LeaderboardScreen: Title=\"Leaderboard\"" + string.Concat(rows.Select((r, i) => $" Rank=\"{i + 1}\" Name=\"{r.Item1}\" Score=\"{r.Item2:n0}\""))
			+ " [CloseLeaderboardButton]", Rows(output, 2));
		Assert.DoesNotContain("error:", output);
	}
}

using System.IO;
using System.Linq;
using Xunit;

public class LeaderboardTests
{
	static string Open(GameRun run, params string[] more)
	{
		return run.Play(new[] { "click AcceptPrivacyButton", "click ClosePatchNotesButton", "click LeaderboardButton", "wait 1", "show" }.Concat(more).ToArray());
	}

	static string Rows(string output, int show)
	{
		return output.Split("\nstate: ")[show].Split('\n').Single(l => l.StartsWith("LeaderboardScreen:"));
	}

	[Fact]
	public void TableOpensAroundThePlayersRankAndPagesUpAndDown()
	{
		var run = new GameRun();
		Directory.CreateDirectory(run.Path("steam"));
		File.WriteAllLines(run.Path("steam/leaderboard.txt"), Enumerable.Range(1, 12).Select(i => (i == 8 ? "tester" : "p" + i) + "\t" + (1300 - i * 100)));

		string output = Open(run, "click PageUpButton", "wait 1", "show", "click PageDownButton", "wait 1", "click PageDownButton", "wait 1", "show");

		Assert.Equal("LeaderboardScreen: Title=\"Leaderboard\" Rank=\"6\" Name=\"p6\" Score=\"700\" Rank=\"7\" Name=\"p7\" Score=\"600\" Rank=\"8\" Name=\"tester\" Score=\"500\""
			+ " Rank=\"9\" Name=\"p9\" Score=\"400\" Rank=\"10\" Name=\"p10\" Score=\"300\" [PageUpButton] [PageDownButton] [CloseLeaderboardButton]", Rows(output, 1));
		string top = Rows(output, 2);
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
		Directory.CreateDirectory(run.Path("steam/leaderboard.txt"));

		string output = Open(run);

		Assert.Contains("Leaderboard download failed", output);
		Assert.Contains("Name=\"Error\"", Rows(output, 1));
	}
}

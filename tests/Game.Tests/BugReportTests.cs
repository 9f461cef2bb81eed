/*
 * Files a bug report from the pause screen, then checks the two submit results and the card folder
 * written under the tracker directory. It checks the card's text, the console lines copied onto
 * it, the info file, the attached save and the screenshot.
 */
using System.IO;
using System.Linq;
using Xunit;

public class BugReportTests
{
	[Fact]
	public void ReportFromThePauseScreenBecomesATrackerCardWithLogSaveInfoAndScreenshot()
	{
		var run = new GameRun();
		string output = run.Play(GameRun.Welcome, "click PlayButton", "wait 4",
			"click PauseButton", "click BugReportButton", "type BugTitle Stone stuck", "type BugDescription The stone does not roll",
			"type BugEmail tester@example.com", "set BugCategory 2", "click SubmitBugReportButton", "wait 8", "show",
			"click SubmitBugReportButton", "show");

		// shows[1] is the output after the first submit and the eight-second wait; shows[2] is the
		// repeated submit, which must be refused for a missing title.
		string[] shows = output.Split("\nstate: ");
		Assert.Contains("Message=\"Submitted!\"", shows[1]);
		Assert.Contains("Message=\"Please include a title\"", shows[2]);
		// Searches every folder under tracker for the only one holding card.txt; its parent
		// folder's name is the category, and index 2 must give Audio.
		string card = Directory.GetDirectories(run.Path("tracker"), "*", SearchOption.AllDirectories).Single(d => File.Exists(Path.Combine(d, "card.txt")));
		Assert.Equal("Audio", Path.GetFileName(Path.GetDirectoryName(card)));
		Assert.Contains("gui: [button] https://trello.com/c/" + Path.GetFileName(card), shows[1]);

		string text = File.ReadAllText(Path.Combine(card, "card.txt"));
		Assert.StartsWith("Stone stuck\n\ntester@example.com\n\nThe stone does not roll\n\nConsole:\n\n", text);
		// These are the game's own log lines: everything printed before the STREAM LEGTH marker,
		// minus the first line, blank lines and echoed commands that start with "> ".
		string[] logged = output.Substring(0, output.IndexOf("STREAM LEGTH")).Split('\n').Skip(1)
			.Where(l => l.Trim().Length > 0 && !l.StartsWith("> ")).ToArray();
		// Stack-trace lines starting with "   at " are dropped, leaving the card's five message
		// lines; each of the last five logged lines must end with its card line.
		string[] onCard = text.Split("\n\nConsole:\n\n")[1].Split('\n').Where(l => l.Length > 0 && !l.StartsWith("   at ")).ToArray();
		Assert.Equal(5, onCard.Length);
		Assert.All(onCard.Zip(logged.TakeLast(5)), p => Assert.EndsWith(p.First, p.Second.TrimEnd('\r')));

		string details = File.ReadAllText(Path.Combine(card, "0_ConsoleAndSystemInfo.txt"));
		// The info file must hold the version first, then the System Info section, then the
		// console section; system > 0 proves that text precedes it.
		int system = details.IndexOf("System Info:"), console = details.IndexOf("\nConsole:");
		Assert.True(system > 0 && system < console, details.Substring(0, 200));
		Assert.Equal("1.0.0", details.Substring(0, system).Trim());
		Assert.Contains("Game Version: 1.0.0", details.Substring(console));
		var save = (SaveFile)new SaveFileSerializer().Deserialize(File.OpenRead(Path.Combine(card, "ever_save.bin")), new SaveFile(), typeof(SaveFile));
		Assert.Equal(1, save.intValues["PrivacyPolicy"]);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(Path.Combine(card, "screenshot.png")).Take(4));
	}
}

/*
 * Checks the save file written under the run's steam/remote/tester folder. It covers progress kept
 * between starts, a save from another game version dropping its round, and a cut file not being
 * partly applied. SaveGame.TryGetInt and the playtime reset are tested in process. ReadSave is
 * shared with other test classes to read that file after a Play.
 */
using System.IO;
using System.Text.RegularExpressions;
using BoardSerialization;
using Xunit;

public class SaveTests
{
	public static SaveFile ReadSave(GameRun run)
	{
		using (FileStream f = File.OpenRead(run.Path("steam/remote/tester/ever_save.bin")))
			return (SaveFile)new SaveFileSerializer().Deserialize(f, new SaveFile(), typeof(SaveFile));
	}

	[Fact]
	public void ProgressIsSavedAndTheNextStartLoadsIt()
	{
		var run = new GameRun();
		run.Play(GameRun.Welcome, "click PlayButton", "wait 4");
		SaveFile save = ReadSave(run);
		Assert.Equal(1, save.intValues["PrivacyPolicy"]);
		Assert.NotEmpty(save.stringValues["LastLoadedVersion"]);

		string output = run.Play("show");

		// The load log counts one entry for each int and string value in the file.
		Assert.Equal((save.intValues.Count + save.stringValues.Count).ToString(), Regex.Match(output, @"Save game entries: (\d+)").Groups[1].Value);
		Assert.DoesNotContain("PrivacyScreen:", output);
		Assert.DoesNotContain("PatchNotesScreen:", output);
		// Two starts log only one new-game event, so the second start is not counted as a new
		// game.
		Assert.Single(Regex.Matches(File.ReadAllText(run.Path("analytics-unity.log")), "event=Start_New_Game"));
	}

	[Fact]
	public void ASaveOfAnotherVersionLeavesItsRoundBehindAndAnUnreadableOneIsNotPartlyApplied()
	{
		var old = new GameRun();
		old.Play(RoundTests.StartRound);
		SaveFile save = ReadSave(old);
		// Changing gameversion to 2 makes the next start report a version mismatch, stay on Meta
		// and clear boardState.
		save.intValues["gameversion"] = 2;
		using (FileStream f = File.Create(old.Path("steam/remote/tester/ever_save.bin")))
			new SaveFileSerializer().Serialize(f, save);
		string output = old.Play("click PlayButton", "wait 6", "show");
		Assert.Contains("VERSION MISMATCH", output);
		Assert.StartsWith("state: Meta", GameRun.Last(output, "state:"));
		Assert.Null(ReadSave(old).boardState);

		var cut = new GameRun();
		var ms = new MemoryStream();
		new SaveFileSerializer().Serialize(ms, new SaveFile { intValues = { ["PrivacyPolicy"] = 1, ["World1UnlockableWorldObjectGazebo"] = 1 } });
		Directory.CreateDirectory(cut.Path("steam/remote/tester"));
		// Cutting the last five bytes makes the file unreadable; the privacy screen still shows,
		// so the PrivacyPolicy value read before the cut was not applied.
		File.WriteAllBytes(cut.Path("steam/remote/tester/ever_save.bin"), ms.ToArray()[..^5]);
		output = cut.Play("show");
		Assert.Contains("Deserialize Exception", output);
		Assert.Contains("PrivacyScreen:", output);
	}

	[Fact]
	public void TryGetIntTellsStoredFromMissingAndPlaytimeResetsItsKey()
	{
		InProcess.Reset();
		SaveGame.SetInt("t_set", 5);
		// TryGetInt treats -99999 as nothing stored, as the next asserts show.
		SaveGame.SetInt("t_none", -99999);
		int value = 7;

		Assert.False(SaveGame.TryGetInt("t_missing", ref value));
		// A missing key leaves the ref value unchanged.
		Assert.Equal(7, value);
		Assert.False(SaveGame.TryGetInt("t_none", ref value));
		Assert.True(SaveGame.TryGetInt("t_set", ref value));
		Assert.Equal(5, value);

		SaveGame.SetInt("playtimeSeconds", 300);
		CylelinAnalytics.ResetPlaytime();
		CylelinAnalytics.StartPlaying();
		CylelinAnalytics.SavePlaytime();
		// ResetPlaytime followed by SavePlaytime writes 0 over the stored 300.
		Assert.Equal(0, SaveGame.GetInt("playtimeSeconds", -1));
	}
}

/*
 * Plays rounds and garden visits through GameRun to check three things: finishing rounds opens the
 * path to the garden, and gems dropped on the gem and mosaic tables unlock rewards that are
 * written to the save. MetaArrow highlights and ActionObjectEngine target lookup are tested in
 * process. Save values are read back with SaveTests.ReadSave after a Play. Later Plays on the same
 * GameRun start the game again over the saved world.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MetaWorldTests
{
	/// <summary>
	/// One complete round from the board screen: start it, pause with Escape, finish the garden
	/// early, wait out the results, and continue back to the meta world.
	/// </summary>
	static readonly string[] Round = { "click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 2", "key Escape", "click FinishGardenButton", "wait 12", "click ContinueButton", "wait 3" };

	[Fact]
	public void RoundsUnlockTheGardenWhoseGemTableTakesTheEarnedGemsAndTheWorldIsRestoredOnLoad()
	{
		var run = new GameRun();
		// The first round opens the garden and says so on the text overlay.
		string first = run.Play(GameRun.Welcome.Concat(new[] { "show", "click PlayButton", "wait 4", "show" }).Concat(Round).Concat(new[] { "show", "click CloseTextButton" }).Concat(Round).Append("show").ToArray());
		// Splitting on "> show" gives index 1 for the world after the restart, 2 for the zoomed
		// planter and 3 for the state after both gem drops.
		string[] shows = run.Play("click PlayButton", "wait 4", "show", "click ArrowToPathA", "wait 5", "click PlanterZoom", "wait 3", "show",
			"drop MetaInventory 0 GemTableSlot0", "wait 1", "drop MetaInventory 0 GemTableSlot1", "wait 3", "show").Split("> show");
		var ints = SaveTests.ReadSave(run).intValues;

		string[] firstShows = first.Split("> show");
		Assert.Contains("[CheckpointNavNode_PathA(1) off]", firstShows[2]);
		Assert.DoesNotContain("[ArrowToPathA]", firstShows[2]);
		Assert.Contains("TextOverlayScreen: Text=\"The path to the garden is open!", firstShows[3]);
		Assert.DoesNotContain("TextOverlayScreen:", firstShows[4]);
		Assert.Contains("[CheckpointNavNode_PathA(1)]", shows[1]);
		// Last picks the world line, so the arrow is checked in the world dump and not in some
		// other line that might name it.
		Assert.Contains("[ArrowToPathA]", GameRun.Last(shows[1], "world:"));
		Assert.EndsWith("meta inventory: 0:RedTriGemPickup x2", GameRun.Last(shows[1], "state:"));
		Assert.StartsWith("world: at NavNode_PathA(1);", GameRun.Last(shows[2], "world:"));
		Assert.Contains("MetaInventoryScreen: Count=\"2\"", shows[2]);
		// Both drops take from meta inventory index 0, because the x2 stack stays in that slot
		// until it is used up.
		Assert.EndsWith("meta inventory: empty", GameRun.Last(shows[3], "state:"));
		Assert.Contains("UnlockOverlayScreen: Header=\"Unlocked!\" Content=\"The Gazebo\"", shows[3]);
		// The save keeps the planter's gem count, the planter's unlock flag and the Gazebo's
		// unlock flag under these keys.
		Assert.Equal(3, ints["World1PlanterCollectionUnlockIntroUnlock_AOE0gems"]);
		Assert.Equal(1, ints["World1PlanterCollectionUnlockIntroUnlock_AOE"]);
		Assert.Equal(1, ints["World1UnlockableWorldObjectGazebo"]);
	}

	[Fact]
	public void GemsPlacedAsTheMosaicPreviewShowsUnlockTheDailyMosaic()
	{
		var run = new GameRun(debugBuild: true);
		string[] toGarden = { "click PlayButton", "wait 4", "click ArrowToPathA", "wait 4" };
		// The unlock-all cheat, then one gem of each kind (Alt+0..2) in meta inventory slots 0..2.
		string preview = GameRun.Last(run.Play(GameRun.Welcome.Concat(new[] { "key L", "key O", "key V", "key E" }).Concat(toGarden)
			.Concat(new[] { "key LeftAlt+0", "key LeftAlt+1", "key LeftAlt+2", "wait 1", "show" }).ToArray()), "mosaic preview");
		var gems = new[] { "Red", "Blue", "Yellow" };
		// Each preview match becomes one drop command; for example "MosaicTableSlot1=Blue" turns
		// into "drop MetaInventory 1 MosaicTableSlot1", since Blue is at index 1 in gems, which is
		// the slot Alt+1 filled.
		var drops = Regex.Matches(preview, @"(MosaicTableSlot\d)=(Red|Blue|Yellow)").Select(m => $"drop MetaInventory {System.Array.IndexOf(gems, m.Groups[2].Value)} {m.Groups[1].Value}").ToArray();
		// A new Play restarts the game, so the path to the garden is walked again before the gems
		// are dropped as the preview showed.
		run.Play(toGarden.Concat(new[] { "click PlanterZoom", "wait 3" }).Concat(drops).Append("wait 3").ToArray());
		var ints = SaveTests.ReadSave(run).intValues;

		Assert.Equal(3, drops.Length);
		// Equal last-generated and last-unlock values mark the current mosaic as unlocked.
		Assert.Equal(ints["DailyMosaicLastGenerated"], ints["DailyMosaicLastUnlock"]);
		Assert.Equal(1, ints["stat_DailyMosaics"]);
	}

	[Fact]
	public void AnArrowsUnlockHighlightThatIsDestroyedLaterIsNotHandedToAnotherArrow()
	{
		InProcess.Game();
		GameObject prefab = new GameObject("ArrowHighlight");
		prefab.SetActive(false);
		MetaArrow unlocked = new GameObject("Unlocked").AddComponent<MetaArrow>(), next = new GameObject("Next").AddComponent<MetaArrow>();
		unlocked.highlightObjectPrefab = next.highlightObjectPrefab = prefab;

		// Unlocking spawns a highlight from the inactive prefab, and Unlocked_Completed then lets
		// it go; the second arrow must end up holding a clone of its own.
		unlocked.SetState(MetaArrow.ArrowState.Unlocked_NotCompleted, false);
		unlocked.DoUnlock();
		unlocked.SetState(MetaArrow.ArrowState.Unlocked_Completed, false);
		next.SetState(MetaArrow.ArrowState.Unlocked_NotCompleted, false);
		// Ten one-second steps give the first arrow's highlight time to be destroyed before the
		// test looks for a live clone.
		for (int i = 0; i < 10; i++) Engine.Step(1f);

		Assert.True(GameObject.Find("ArrowHighlight(Clone)"));
		// Engine.Reset clears the in-process scene so later tests do not find these objects.
		Engine.Reset();
	}

	// The guide creature's move list names it by its global object variable.
	[Fact]
	public void ActionStepsFindAnObjectByItsGlobalVariableName()
	{
		InProcess.Game();
		GameObject fen = new GameObject("Fen"), spot = new GameObject("Spot");
		fen.AddComponent<RegisterGameObjectVariable>().variableName = "GuideCreature";
		spot.transform.position = new Vector3(3f, 0f, 0f);
		// One step lets RegisterGameObjectVariable register Fen under "GuideCreature" before the
		// action list looks that name up.
		Engine.Step(0.1f);
		var move = ScriptableObject.CreateInstance<ActionObjectList>();
		move.actions.Add(new ActionObject { kind = ActionObject.Kind.MoveTo, targetName = "GuideCreature", destinationName = "creatureTarget" });

		// destinationName is resolved through the parameter list, so "creatureTarget" maps to Spot
		// at (3, 0, 0) and Fen must end there.
		ActionObjectEngine.Instance().ExecuteAOL(move, null, new List<ActionObjectParameter> { new ActionObjectParameter { name = "creatureTarget", parm = spot } });
		Engine.Step(0.1f);

		Assert.Equal(spot.transform.position, fen.transform.position);
		Engine.Reset();
	}
}

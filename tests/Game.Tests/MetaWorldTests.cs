using System.Linq;
using Xunit;

public class MetaWorldTests
{
	static readonly string[] Round = { "click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 2", "key Escape", "click FinishGardenButton", "wait 12", "click ContinueButton", "wait 3" };

	[Fact]
	public void RoundsUnlockTheGardenWhoseGemTableTakesTheEarnedGemsAndTheWorldIsRestoredOnLoad()
	{
		var run = new GameRun();
		string first = run.Play(new[] { "click AcceptPrivacyButton", "click ClosePatchNotesButton", "show", "click PlayButton", "wait 4", "show" }.Concat(Round).Concat(Round).ToArray());
		string[] shows = run.Play("click PlayButton", "wait 4", "show", "click ArrowToPathA", "wait 5", "click PlanterZoom", "wait 3", "show",
			"drop MetaInventory 0 GemTableSlot0", "wait 1", "drop MetaInventory 0 GemTableSlot1", "wait 3", "show").Split("> show");
		var ints = SaveTests.ReadSave(run).intValues;

		Assert.Contains("[CheckpointNavNode_PathA(1) off]", first);
		Assert.DoesNotContain("[ArrowToPathA]", first);
		Assert.Contains("[CheckpointNavNode_PathA(1)]", shows[1]);
		Assert.Contains("[ArrowToPathA]", GameRun.Last(shows[1], "world:"));
		Assert.EndsWith("meta inventory: 0:RedTriGemPickup x2", GameRun.Last(shows[1], "state:"));
		Assert.StartsWith("world: at NavNode_PathA(1);", GameRun.Last(shows[2], "world:"));
		Assert.Contains("MetaInventoryScreen: Count=\"2\"", shows[2]);
		Assert.EndsWith("meta inventory: empty", GameRun.Last(shows[3], "state:"));
		Assert.Equal(3, ints["World1PlanterCollectionUnlockIntroUnlock_AOE0gems"]);
		Assert.Equal(1, ints["World1PlanterCollectionUnlockIntroUnlock_AOE"]);
		Assert.Equal(1, ints["World1UnlockableWorldObjectGazebo"]);
	}
}

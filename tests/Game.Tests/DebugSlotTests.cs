/*
 * Uses a debug build, where Shift plus a digit writes a debug slot and Shift+Alt plus a digit
 * loads it. Through show output, it checks that loading and going back to the main menu return the
 * game to the board with that slot's state.
 */
using System.IO;
using System.Linq;
using Xunit;

public class DebugSlotTests
{
	[Fact]
	public void DebugSlotLoadAndMainMenuResetTheGameBackToTheBoard()
	{
		var run = new GameRun(debugBuild: true);
		string output = run.Play(GameRun.Welcome, "click PlayButton", "wait 4",
			"key LeftShift+1",
			"click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 2", "key Escape", "click FinishGardenButton", "wait 12", "click ContinueButton", "wait 3", "show",
			"key LeftShift+LeftAlt+1", "wait 5", "show",
			"key Escape", "click MainMenuButton", "wait 3", "show",
			"click PlayButton", "wait 5", "show");
		// Splitting on the echoed show command puts the text after the nth show in shows[n];
		// shows[0] is everything before the first one.
		string[] shows = output.Split("> show");

		Assert.True(File.Exists(run.Path("debug_save_1.bin")));
		Assert.Contains("[CheckpointNavNode_PathA(1)]", shows[1]);
		Assert.Contains("[ArrowToPathA]", shows[1]);
		Assert.Contains("Successfully loaded.", shows[1]);
		// After loading slot 1, which was written before the round, the checkpoint shows off again
		// and the player is back at StartNode.
		Assert.Contains("[CheckpointNavNode_PathA(1) off]", shows[2]);
		Assert.Contains("world: at StartNode; [BoardPlayButton] [PlanterZoom]", shows[2]);
		// Main Menu leads to the launch screen, and Play from there returns to Meta with the
		// loaded checkpoint still off.
		Assert.StartsWith("state: LaunchScreen", GameRun.Last(shows[3], "state:"));
		Assert.StartsWith("state: Meta", GameRun.Last(shows[4], "state:"));
		Assert.Contains("[BoardPlayButton]", GameRun.Last(shows[4], "world:"));
		Assert.Contains("[CheckpointNavNode_PathA(1) off]", shows[4]);
	}

	[Fact]
	public void EachDebugSlotLoadShowsThatSlotsOwnInventoryAndEnergy()
	{
		// Slot 1: a new player; slot 2: after the unlock-all cheat (energy 30000, three gems).
		string[] shows = new GameRun(debugBuild: true).Play(GameRun.Welcome, new[] { "click PlayButton", "wait 4", "key LeftShift+1", "key Escape", "click MainMenuButton", "wait 3",
			"key L", "key O", "key V", "key E", "click PlayButton", "wait 4", "key LeftShift+2",
			"key LeftShift+LeftAlt+1", "wait 5", "show", "key LeftShift+LeftAlt+2", "wait 5", "show" }).Split("> show");

		// Loading slot 1 after slot 2 was written shows the empty inventory, so a load replaces
		// the meta inventory rather than adding to it.
		Assert.StartsWith("state: Meta, energy 0, meta inventory: empty", GameRun.Last(shows[1], "state:"));
		Assert.StartsWith("state: Meta, energy 30000, meta inventory: 0:RedTriGemPickup x3", GameRun.Last(shows[2], "state:"));
	}
}

/*
 * Checks the game record kept for a round: undo through GameRun, the events saved into boardState,
 * and the round resumed from that record on the next start. It also pins down the byte codes for
 * event positions. Bytes 0..199 are board cells and 200 is grow. Bytes 201..205 are inventory
 * slots, and 206, 207 and 208 mark creature spawn, item drop and extra turns, with only 206 and
 * 207 carrying extra parameters.
 */
using System.Linq;
using BoardSerialization;
using Xunit;

public class RecordTests
{
	[Fact]
	public void UndoRestoresTheBoardAndTheSavedRecordResumesOnTheNextStart()
	{
		var run = new GameRun();
		// Splitting on "> show" gives 1 for the starting board, 2 after a move, 3 after undo, and
		// 4 after a move, a grow and a pickup.
		string[] shows = run.Play(RoundTests.StartRound.Concat(new[] { "show", "drag RollingStone Dirt", "wait 1", "show", "click UndoButton", "wait 1", "show",
			"drag RollingStone Dirt", "wait 1", "click GrowButton", "wait 3", "drag Pickup Pickup", "wait 1", "show" }).ToArray()).Split("> show");
		GameRecord record = SaveTests.ReadSave(run).boardState;
		string resumed = run.Play("click PlayButton", "wait 6", "show");

		Assert.Contains("undo yes", GameRun.Last(shows[2], "round:"));
		Assert.NotEqual(GameRun.Last(shows[1], "cells:"), GameRun.Last(shows[2], "cells:"));
		Assert.Equal(GameRun.Last(shows[1], "cells:"), GameRun.Last(shows[3], "cells:"));
		Assert.Contains("undo no", GameRun.Last(shows[3], "round:"));
		// The undone move leaves no event behind; the three events are the second move, the grow
		// and the pickup going into an inventory slot.
		Assert.Equal(3, record.m_Events.Count);
		Assert.True(Util.EventIsBoardPosition(record.m_Events[0].mStartPosition) && Util.EventIsBoardPosition(record.m_Events[0].mEndPosition));
		Assert.True(Util.EventIsGrow(record.m_Events[1].mStartPosition));
		Assert.True(Util.EventIsInventoryPosition(record.m_Events[2].mEndPosition));
		Assert.Equal(4, record.m_CurrentState.turnsLeft);
		Assert.Contains("score " + record.m_CurrentState.m_Score + ",", GameRun.Last(shows[4], "round:"));
		// A resumed round does not offer undo, so "undo yes" becoming "undo no" is the only
		// difference allowed in the round line.
		Assert.Equal(GameRun.Last(shows[4], "round:").Replace("undo yes", "undo no"), GameRun.Last(resumed, "round:"));
		Assert.Equal(GameRun.Last(shows[4], "cells:"), GameRun.Last(resumed, "cells:"));
		Assert.Equal(GameRun.Last(shows[4], "inventory:"), GameRun.Last(resumed, "inventory:"));
	}

	[Fact]
	public void AnEggThatCrackedBeforeTheQuitHatchesAtTheFirstTurnEndAfterTheResume()
	{
		var run = new GameRun();
		string start = run.Play(RoundTests.StartRound.Concat(new[] { "show", "click GrowButton", "wait 3" }).ToArray());
		string egg = RoundTests.Board(start).Single(c => c.Value == "Egg").Key;
		string resumed = run.Play("click PlayButton", "wait 6", "click GrowButton", "wait 3", "show");

		string hatched = RoundTests.Board(resumed)[egg], round = GameRun.Last(resumed, "round:");
		// The egg's cell must hold Plant3 after the first grow following the resume; an empty cell
		// passes only together with four turns left.
		Assert.True(hatched == "Plant3" || hatched == "" && round.Contains("turns left 4"), hatched + " / " + round);
	}

	[Fact]
	public void DebugBuildOverlayListsTheRecordedEvents()
	{
		string output = new GameRun(debugBuild: true).Play(RoundTests.StartRound.Concat(new[] { "drag RollingStone Dirt", "wait 1", "show" }).ToArray());

		string gui = GameRun.Last(output, "gui:");
		Assert.Contains("Num events1 ", gui);
		Assert.Contains("0: ", gui);
	}

	[Fact]
	public void EventCodesCellIndicesAndPieceTypeIndices()
	{
		byte[] all = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
		Assert.Equal(200, all.Count(Util.EventIsBoardPosition));
		Assert.False(Util.EventIsBoardPosition(200));
		Assert.Equal(new byte[] { 200 }, all.Where(Util.EventIsGrow));
		Assert.Equal(new byte[] { 201, 202, 203, 204, 205 }, all.Where(Util.EventIsInventoryPosition));
		Assert.True(Util.EventIsCreatureSpawn(206) && Util.EventIsItemDrop(207) && Util.EventIsExtraTurns(208));
		Assert.Equal(new byte[] { 206, 207 }, all.Where(Util.EventRequiresExtraParms));

		// Every cell at offsets -7..6 around the off-origin centre (2, -3) must map to a board
		// byte and back to the same cell, so the mapping is relative to the centre.
		var center = new GridCoordAxial(2, -3);
		for (int q = -7; q < 7; q++)
			for (int r = -7; r < 7; r++)
			{
				var cell = new GridCoordAxial(center.q + q, center.r + r);
				byte index = Util.AxialCoordToGridIdx(cell, center);
				Assert.True(Util.EventIsBoardPosition(index));
				Assert.Equal(cell, Util.GridIdxToAxial(index, center));
			}

		GardenGame game = InProcess.Game();
		for (int i = 0; i < game.allGameplayPieceDefs.Length; i++)
			Assert.Same(game.allGameplayPieceDefs[i], Util.FindGamePieceDefinitionFromPieceTypeIndex(Util.FindPieceTypeIndexFromPieceDef(game.allGameplayPieceDefs[i])));
		// A meta inventory item has no gameplay piece type index.
		Assert.Equal(Util.INVALID_PIECE_INDEX, Util.FindPieceTypeIndexFromPieceDef(game.allMetaInventoryItemPossibilities[0]));
	}
}

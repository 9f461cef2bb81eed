/*
 * Plays a round through GameRun and checks moves, growth, planting, egg hatching and the end of
 * the round on the board that "show" prints. EndlessSeeds and stacked sockets are tested on pieces
 * built in process from Launcher.Assets. Board is shared with RecordTests to read a show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests
{
	/// <summary>
	/// Shared with RecordTests and SaveTests: it passes the welcome screens, opens the board
	/// screen, starts the round and lets it settle.
	/// </summary>
	public static readonly string[] StartRound = GameRun.Welcome.Concat(new[] { "click PlayButton", "wait 4", "click BoardPlayButton", "wait 3", "click StartRoundButton", "wait 3" }).ToArray();

	// The board of a show output: cell -> stack ("" for an empty cell).
	public static Dictionary<string, string> Board(string show)
	{
		// Each "q,r=Stack" entry after the label becomes one map entry, so "cells: 0,-1=Rock
		// 1,0=Plant1" gives {"0,-1": "Rock", "1,0": "Plant1"}; a cell listed twice would make
		// ToDictionary throw.
		var cells = GameRun.Last(show, "cells:").Split(' ').Skip(1).Select(c => c.Split('=')).ToDictionary(c => c[0], c => c[1]);
		// Cells on the "empty:" line are added with "" so every cell of the board can be indexed.
		foreach (string e in GameRun.Last(show, "empty:").Split(' ').Skip(1)) cells[e] = "";
		return cells;
	}

	[Fact]
	public void MovesPlantingAndGrowthPlayTheRoundUntilTheTurnsRunOut()
	{
		string grow = "click GrowButton\nwait 3";
		// grow holds two commands in one string, and SelectMany splits it on the newline so each
		// runs as its own command.
		var shows = new GameRun().Play(StartRound.Concat(new[] { "show", "drag RollingStone Dirt", "wait 1", grow, "show",
			"drag Pickup Pickup", "wait 1", "drop 0 Dirt", "wait 1", "show", grow, "show", grow, grow, grow, grow, "show" }).SelectMany(c => c.Split('\n')).ToArray()).Split("> show");
		Dictionary<string, string> start = Board(shows[1]), grown = Board(shows[2]), planted = Board(shows[3]), hatched = Board(shows[4]);
		string egg = start.Single(c => c.Value == "Egg").Key;

		// The dragged stone is expected on the first cell the starting board lists as empty.
		Assert.Equal("RollingStone", grown[start.First(c => c.Value == "").Key]);
		Assert.Contains("turns left 4", GameRun.Last(shows[2], "round:"));
		Assert.DoesNotContain("Plant1", grown.Values);
		// One grow turns every Plant1 into Plant2, so the two counts match.
		Assert.Equal(start.Values.Count(v => v == "Plant1"), grown.Values.Count(v => v == "Plant2"));
		// The score is the number between "score " and the next comma; "score 150, ..." gives 150.
		Assert.True(int.Parse(GameRun.Last(shows[2], "round:").Split("score ")[1].Split(',')[0]) > 120);
		Assert.Equal("Egg", grown[egg]);
		Assert.DoesNotContain("Pickup", planted.Values);
		Assert.Single(planted.Values, "Plant1");
		Assert.Contains("inventory: empty", shows[3]);
		string round = GameRun.Last(shows[4], "round:");
		Assert.True(hatched[egg] == "Plant3" || hatched[egg] == "" && round.Contains("turns left 4"), hatched[egg] + " / " + round);
		Assert.StartsWith("state: GameOver", GameRun.Last(shows[5], "state:"));
	}

	[Fact]
	public void EndlessSeedsDroppedOnAPlantGoUnderItAndGrowItAfterEachAction()
	{
		// The unlock-all cheat fills the powerup inventory; slot 1 is the endless seeds.
		string[] shows = new GameRun().Play(GameRun.Welcome, new[] { "key L", "key O", "key V", "key E", "click PlayButton", "wait 4", "click BoardPlayButton", "wait 3",
			"drop PowerupInventory 1 BoardInventory", "wait 1", "click StartRoundButton", "wait 3", "drop 0 Plant1", "wait 1", "show", "click GrowButton", "wait 3", "show" }).Split("> show");
		string cell = Board(shows[1]).Single(c => c.Value.StartsWith("EndlessSeeds")).Key;

		// The drop itself grows the plant under the seeds from Plant1 to Plant2, and the grow then
		// takes it on to Plant4.
		Assert.Equal("EndlessSeeds+Plant2", Board(shows[1])[cell]);
		Assert.Equal("EndlessSeeds+Plant4", Board(shows[2])[cell]);
	}

	[Fact]
	public void EndlessSeedsTakeEveryChildOfTheirCell()
	{
		InProcess.Game();
		GamePiece dirt = Object.Instantiate(Launcher.Assets.Pieces["Dirt"]);
		for (int i = 0; i < 3; i++) Object.Instantiate(Launcher.Assets.Pieces["Rock"], dirt.transform);
		GamePiece seeds = Object.Instantiate(Launcher.Assets.Pieces["EndlessSeeds"], dirt.transform);

		// PostSpawnInit moves the three rocks under the seeds, leaving the seeds as the dirt's
		// only child.
		seeds.PostSpawnInit(null);

		Assert.Equal(1, dirt.transform.childCount);
		Assert.Same(seeds, dirt.StackedGamePiece());
		Assert.Equal(3, seeds.transform.childCount);
	}

	[Fact]
	public void APieceStackedWhereItStandsGoesUnderTheSocketWhereTheStackIsLookedFor()
	{
		InProcess.Game();
		GamePiece dirt = Object.Instantiate(Launcher.Assets.Pieces["Dirt"]);
		dirt.stackedObjectSocket = new GameObject("Socket").transform;
		dirt.stackedObjectSocket.SetParent(dirt.transform);
		GamePiece rock = Object.Instantiate(Launcher.Assets.Pieces["Rock"]);

		// With a socket set, the stacked piece goes under the socket, and StackedGamePiece must
		// still find it there.
		dirt.SetStackedGamePiece(rock.gameObject);

		Assert.Same(rock, dirt.StackedGamePiece());
	}
}

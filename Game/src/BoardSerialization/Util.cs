using System;
using System.Collections.Generic;
using UnityEngine;

using Random = UnityEngine.Random;

namespace BoardSerialization
{
/// <summary>
/// Static helpers that turn a board, its inventory and round data into a BoardState and back, and
/// record move events into a GameRecord for replay and undo.
/// </summary>
public class Util
{
	// the current version of the serialization methods below.  If we make changes that aren't backwards compatible, we should increment this.
	public static int SERIALIZATION_VERSION;
	
	public static byte INVALID_PIECE_INDEX = 0xFF; // max of an unsigned byte.  Any actual gameplay piecedef indices 
													//have to be less than this value 
	
	static int GRID_RADIUS = 7;  // that's doubled in the rest of this class.

	public static byte EVENT_GRIDPOS_MAX = 199; // max value for an event start or end position if the position is within the real grid.
	
	/// <summary>
	/// Event position bytes: 0-199 are board cells, 200 is grow, 201-205 are inventory slots 0-4,
	/// and 206 and up are special events. For example, inventory slot 2 is stored as 203.
	/// </summary>
	public static byte EVENT_GROW = 200;
	public static byte EVENT_INVENTORY_START = 201; // inv index 0 -> this value. 201-205 is inventory activation (turning into a plant)
	public static byte EVENT_INVENTORY_MAX = 205;
		
	public static byte EVENT_CREATURE_SPAWN = 206; // events > 205 are "special case" events.  Start position is the event type, end position is the grid pos of the creature
	public static byte EVENT_ITEM_DROP = 207; // the start position is this 'event type,' end position is the grid pos where the item is dropped
	public static byte EVENT_EXTRA_TURNS = 208; // gradient powerup

	/// <summary>
	/// Every shown grid index has to stay at or below 199 so it reads as a board position. A 14 by
	/// 14 grid has 196 cells, which fits.
	/// </summary>
	public static bool EventIsBoardPosition(byte index)
	{
		return index <= EVENT_GRIDPOS_MAX;
	}

	public static bool EventIsInventoryPosition(byte index)
	{
		return index >= EVENT_INVENTORY_START && index <= EVENT_INVENTORY_MAX;
	}

	public static bool EventIsCreatureSpawn(byte index)
	{
		return index == EVENT_CREATURE_SPAWN;
	}

	public static bool EventIsItemDrop(byte index)
	{
		return index == EVENT_ITEM_DROP;
	}

	public static bool EventIsGrow(byte index)
	{
		return index == EVENT_GROW;
	}

	public static bool EventIsExtraTurns(byte index)
	{
		return index == EVENT_EXTRA_TURNS;
	}

	//translate cartesian axial coords to our 1d array index. FYI this is literally x, z coordinates.  The array index is z (row index) * width of array + index of row, or as we do it, the X + some offset
	// these methods aren't currently all that useful, since this board coordinate system is so bad.  For future versions, it might be nice to consider saving the pieces with x/z coords instead of my/row axial coords.
	public static byte AxialCoordToGridIdx(GridCoordAxial axial, GridCoordAxial centerTile)
	{
		// The grid is 14 cells wide (twice GRID_RADIUS). Shifting by 7 moves offsets -7..6 from
		// the center tile into 0..13, so the center tile becomes (7,7).
		int indexSpaceOffset = -GRID_RADIUS;
		GridCoordAxial displaySpace = new GridCoordAxial(axial.q - centerTile.q, axial.r - centerTile.r);
		GridCoordAxial indexSpace = new GridCoordAxial(displaySpace.q - indexSpaceOffset, displaySpace.r - indexSpaceOffset);
		int index = GridUtilities.ConvertRowColToGridIdx(indexSpace.q, indexSpace.r, GRID_RADIUS * 2, GRID_RADIUS * 2);
		// The cast keeps only the low byte, so the index must stay within 0..199 to round-trip and
		// to read as a board event position.
		return (byte)index;
	}

	// convert a simpler 1d grid index to the weird cartesian axial coord space
	public static GridCoordAxial GridIdxToAxial(byte gridIndex, GridCoordAxial centerTile)
	{
		int indexSpaceOffset = -GRID_RADIUS;
		int col, row;
		GridUtilities.ConvertGridIdxToRowAndCol(gridIndex, out row, out col, GRID_RADIUS*2);

		// Row goes back into q and col into r, mirroring AxialCoordToGridIdx, which passes q as
		// the row.
		GridCoordAxial indexSpace = new GridCoordAxial(row + indexSpaceOffset, col + indexSpaceOffset);
		GridCoordAxial displaySpace = new GridCoordAxial(indexSpace.q + centerTile.q, indexSpace.r + centerTile.r);
		return displaySpace;
	}

	/// <summary>
	/// The piece fills in its own state. The cell and the type index are then written over it, so
	/// they come from here.
	/// </summary>
	private static PlacedPieceInfo SerializePieceInfo(GamePiece piece, byte gridIdx)
	{
		PlacedPieceInfo ppi = piece.SerializePieceInfo();
		ppi.m_GridIndex = gridIdx;
		ppi.m_PieceType = FindPieceTypeIndexFromPieceDef(piece.pieceDefinition);
		return ppi;
	}

	/// <summary>
	/// A plain array lookup. An index outside allGameplayPieceDefs, including INVALID_PIECE_INDEX
	/// on a shorter array, throws.
	/// </summary>
	public static GamePieceDefinition FindGamePieceDefinitionFromPieceTypeIndex(byte index)
	{
		GardenGame game = GardenGame.Instance();
		return game.allGameplayPieceDefs[index];
	}

	/// <summary>
	/// Returns the first matching slot, or INVALID_PIECE_INDEX if the def is not in the gameplay
	/// list. Type indices therefore depend on the order of allGameplayPieceDefs.
	/// </summary>
	public static byte FindPieceTypeIndexFromPieceDef(GamePieceDefinition pieceDef)
	{
		GardenGame game = GardenGame.Instance();
		for (int defIndex = 0; defIndex < game.allGameplayPieceDefs.Length; defIndex++)
		{
			if (game.allGameplayPieceDefs[defIndex] == pieceDef)
			{
				return (byte)defIndex;
			}
		}
		return INVALID_PIECE_INDEX;
	}
	
	private static GamePiece DeserializePieceInfo(PlacedPieceInfo pieceInfo, BoardHandler board)
	{
		GardenGame game = GardenGame.Instance();
		GamePieceDefinition pieceDef = game.allGameplayPieceDefs[pieceInfo.m_PieceType];
		GamePiece ret = UnityEngine.Object.Instantiate(pieceDef.spawnPrefab);
		GridCoordAxial gridLoc = GridIdxToAxial(pieceInfo.m_GridIndex, board.centerTileLocation);
		ret.gridLocation = gridLoc;
		ret.myGrid = board.grid;
		// The new piece is stacked onto whatever piece is found at its cell. The entries must be
		// replayed in the order they were saved.
		GamePiece underlyingPiece = board.grid.GetGamePieceAt(ret.gridLocation, true);
		underlyingPiece.SetStackedGamePiece(ret.gameObject, true);
		ret.gameObject.transform.localRotation = Quaternion.identity;

		ret.PostSpawnInit(board.grid);
		ret.DeserializeStateFromPieceInfo(pieceInfo);
		return ret;
	}

	public static BoardState SerializeBoardState(BoardHandler board, Inventory gameInventory)
	{
		BoardState ret = new BoardState();
		ret.m_PieceInfo = new List<PlacedPieceInfo>(25);

		// Only the stacked pieces above each bottom piece are saved. The bottom pieces themselves
		// are not written, and every piece in a stack shares the bottom cell's index.
		board.grid.IterateGridGamePieces(HexGrid.PieceFilter.BOTTOM, delegate (GamePiece piece) {
			if (!piece.mGoingAway)
			{
				byte index = Util.AxialCoordToGridIdx(piece.gridLocation, board.centerTileLocation);
				// The walk up a stack stops at the first piece that is going away, so nothing
				// above it is saved either.
				piece = piece.StackedGamePiece();
				while (piece && !piece.mGoingAway)
				{
					PlacedPieceInfo pieceInfo = Util.SerializePieceInfo(piece, index);
					ret.m_PieceInfo.Add(pieceInfo);
					piece = piece.StackedGamePiece();
				}
			}
			});

		ret.m_Inventory = new List<InventoryItem>(3);
		for(int i = 0; i < board.inventory.ItemCount(); i ++)
		{
			GamePieceDefinition pieceDef = board.inventory.TryGetItemDefAtIndex(i);
			if(pieceDef != null)
			{
				InventoryItem item = new InventoryItem();
				// The count is clamped to 0..255 so it fits in a byte. Larger stacks are saved as
				// 255.
				item.m_Count = (byte)Mathf.Clamp(board.inventory.GetItemCount(i), 0, 255);
				item.m_PieceType = Util.FindPieceTypeIndexFromPieceDef(pieceDef);
				// The slot index is kept because empty slots are skipped, so list position is not
				// the slot.
				item.m_InventoryIndex = (byte)i;
				ret.m_Inventory.Add(item);
			}
		}

		ret.m_Score = board.roundData.score;
		ret.turnsTaken = board.roundData.turnsTaken;
		ret.turnsLeft = board.roundData.turnsLeft;
		ret.rabbitChance = board.roundData.rabbitChance;
		ret.armadilloChance = board.roundData.armadilloChance;
		ret.currentPatternIndex = board.roundData.currentPatternIndex;
		ret.currentPatternType = (byte)board.roundData.currentPatternType;
		ret.currentPatternDifficulty = board.roundData.patternDifficulty;

		return ret;
	}
	
	/// <summary>
	/// With resetBoardAndInventory false, the saved pieces and items are added on top of whatever
	/// is already there.
	/// </summary>
	public static void DeserializeBoardState(BoardHandler board, BoardState boardState, bool resetBoardAndInventory)
	{
		if (resetBoardAndInventory)
		{
			board.grid.ClearStackedPieces();
			board.inventory.Empty();
		}

		for (int i = 0; i < boardState.m_PieceInfo.Count; i++)
		{
			PlacedPieceInfo pieceInfo = boardState.m_PieceInfo[i];
			DeserializePieceInfo(pieceInfo, board);
		}

		// Runs once, after every piece is placed, so connections can see the whole board.
		board.grid.CheckForMonolithConnections();
		
		// A null inventory list leaves the inventory untouched.
		if(boardState.m_Inventory != null)
		{
			for (int i = 0; i < boardState.m_Inventory.Count; i++)
			{
				InventoryItem item = boardState.m_Inventory[i];
				GamePieceDefinition pieceDef = FindGamePieceDefinitionFromPieceTypeIndex(item.m_PieceType);
				// Items are re-added one at a time into the saved slot, so a count of 3 makes
				// three calls.
				for(int j = 0; j < item.m_Count; j ++)
				{
					Vector3 worldPos = Vector3.zero;
					// for now we're going to lazy serialize inventory rotation. It doesnt matter much.  Later we might save that, along with the inventory rotation, in the inventory itself not each item
					board.inventory.AddItemAtIndex(pieceDef, item.m_InventoryIndex, worldPos, false, false);
				}
			}
		}

		board.roundData.score = boardState.m_Score;
		board.roundData.turnsTaken = boardState.turnsTaken;
		board.roundData.turnsLeft = boardState.turnsLeft;
		board.roundData.rabbitChance = boardState.rabbitChance;
		board.roundData.armadilloChance = boardState.armadilloChance;
		board.roundData.currentPatternIndex = boardState.currentPatternIndex;
		board.roundData.currentPatternType = (PieceType)boardState.currentPatternType;
		board.roundData.patternDifficulty = boardState.currentPatternDifficulty;
		// Marks the score display for refresh after the values are overwritten.
		board.roundData.pointDisplayDirty = true;
	}

	public static string GetItemName(byte itemIndex)
	{
		GamePieceDefinition pieceDef = FindGamePieceDefinitionFromPieceTypeIndex(itemIndex);
		if (pieceDef)
		{
			return pieceDef.name;
		}
		return "UNKNOWN!";
	}

	/// <summary>
	/// The checks run in order: plain moves first, then inventory moves, then special events by
	/// start byte.
	/// </summary>
	public static string GetEventDescription(EventDef evt, EventExtraParameters extraParms)
	{
		if(EventIsBoardPosition(evt.mStartPosition) && EventIsBoardPosition(evt.mEndPosition))
		{
			return string.Format("Move {0} to {1}", evt.mStartPosition, evt.mEndPosition);
		}

		if(EventIsInventoryPosition(evt.mStartPosition) && EventIsBoardPosition(evt.mEndPosition))
		{
			// The printed slot is relative, so 203 prints as slot 2.
			return string.Format("Inventory activate. Inventory slot{0} to board pos: {1}", evt.mStartPosition-EVENT_INVENTORY_START, evt.mEndPosition);
		}
		
		if(EventIsBoardPosition(evt.mStartPosition) && EventIsInventoryPosition(evt.mEndPosition))
		{
			return
				string.Format("Pickup item. {0} -> Inventory slot {1}", evt.mStartPosition, evt.mEndPosition - EVENT_INVENTORY_START);
		}
		
		if(EventIsCreatureSpawn(evt.mStartPosition))
		{
			return
				string.Format("Creature spawn. Position: {0} Type: {1}", evt.mEndPosition, GetItemName(extraParms.mParm1));
		}
		
		if(EventIsItemDrop(evt.mStartPosition))
		{
			// For item drops, mParm1 is printed as the destination and mParm2 as the item type.
			return
				string.Format("item drop: {0} ->: {1} type: {2}", evt.mEndPosition, extraParms.mParm1, GetItemName(extraParms.mParm2));
		}

		if(EventIsGrow(evt.mStartPosition))
		{
			return "GROW";
		}

		if (EventIsExtraTurns(evt.mStartPosition))
		{
			return "Extra Turns";
		}

		return "UNKNOWN EVENT TYPE!";
	}

	// general purpose helpers for recording events + extra parms 

	public static bool EventRequiresExtraParms(byte eventStartPosition)
	{
		// Extra parameters are stored only for these two event types. Their list therefore runs
		// parallel to the subset of events that need them, not to every event.
		return eventStartPosition == EVENT_ITEM_DROP || eventStartPosition == EVENT_CREATURE_SPAWN;
	}

	/// <summary>
	/// Use this only when EventRequiresExtraParms is false, and RecordEventWithParms only when it
	/// is true. Otherwise the extra parameter list falls out of step with the events.
	/// </summary>
	public static int RecordEvent(GameRecord record, EventDef evt, BoardHandler board)
	{
		record.m_Events.Add(evt); // add the event to our list of events
		// The full board is serialized again on every recorded event.
		record.m_CurrentState = Util.SerializeBoardState(board, board.inventory);// generate our current state now
		return record.m_Events.Count - 1; // this is the index of the event that we have entered. (note it starts at 0)
	}

	public static int RecordEventWithParms(GameRecord record, EventDef evt, EventExtraParameters extraParameters, BoardHandler board)
	{
		record.m_Events.Add(evt); // add the event to our list of events
		record.m_EventExtraParameters.Add(extraParameters);
		record.m_CurrentState = Util.SerializeBoardState(board, board.inventory);// generate our current state now
		return record.m_Events.Count - 1; // this is the index of the event that we have entered. (note it starts at 0)
	}

	// undo is typically run when a value changes before the player would end their turn, but we really want to rewind them to the last time they entered a value.  For example,
	// if the player picks an item up, drops it back in the inventory, then picks the item back up, and then says oops I meant to do X and Y.  We roll back to when they last dropped the item.
	// the rewind event recording system begins create a sort of "finger trail" a player can "undo" through.  The z key in the current game does it by single movements, we kind of do it the other
	// way, and let the player rollback to just before where they moved/pickup up this item... it probably makes sense? E.g.
	// Move pH -> Move A -> Inv P -> Move B (board state 1) -> Inv A (these two board states are identical since the undo will rollback to P state)(board state 2) -> Move C(board state 3)
	// you could then rollback to inputs: Inv P (board state 1), Move P (board state 2), Move pH (board state start)
	// the *final* input affecting a particular spot or item will always bring the board state back to where it started before that item was picked up.
	// essentially during undo, we throw out any events that occurred after the desired event index, then roll back the piece states to the end state of the target event.
	// We need to implement this by serializing out our current board state, stomping the board state with the saved off start event, adding in our stored off events back in
	// then discarding any of the events after the last one we want to actually keep, sort of reconstructing our history back up until we roll forward, then subsequently *forget* those events to go back to
	// the *old* timeline
	// so we replace the "old" event buffer with the stuff we want to keep, throw the "old" events away, and set our current board state to the state at the end of the event index we want to keep 

	// This is generally really weird and I dont know how well it works in practice yet. It seems kind of hard to understand from a gameplay perspective as well, because it's so deterministic even
	// though it shouldnt be nearly that much, since a player might say "undo just that thing" and instead we sometimes might be rerolling a bunch of stuff from the start of the game, or probably from
	// the start of their current creature turn, since generally each time they'd walk away from the board, the events stream would basically be invalidated.

	public static void ExecuteUndo(GameRecord record, int toEventIndex, BoardHandler board, BoardState undoBoardState)
	{
		// throw away all the events beyond the undo event
		while ((record.m_Events.Count - 1) > toEventIndex)
		{
			EventDef discard = record.m_Events[record.m_Events.Count - 1];
			record.m_Events.RemoveAt(record.m_Events.Count - 1);
			// Events are discarded from the end, so the matching extra parameters are always the
			// last ones in their list.
			if (EventRequiresExtraParms(discard.mStartPosition))
			{
				record.m_EventExtraParameters.RemoveAt(record.m_EventExtraParameters.Count - 1);
			}
		}
		// deserialize the state from before the undo was started
		DeserializeBoardState(board, undoBoardState, true); 
		// The passed state is stored as is, not re-serialized. A toEventIndex of -1 discards every
		// event.
		record.m_CurrentState = undoBoardState;// and serialize that as our new current board state.
	}

	public static GameRecord InitGameRecord(int gameMode, string gameVersion, BoardHandler board)
	{
		// The starting and current states come from two separate serializations, so changing one
		// does not change the other.
		GameRecord record = new GameRecord
		{
			m_SerializationVersion = SERIALIZATION_VERSION,
			m_GameMode = gameMode,
			m_GameVersion = gameVersion,
			m_StartingState = Util.SerializeBoardState(board, board.inventory),
			m_CurrentState = Util.SerializeBoardState(board, board.inventory),
			// these are semi arbitrary values, but they're "enough space" for one board.
			m_Events = new List<EventDef>(20000),
			m_EventExtraParameters = new List<EventExtraParameters>(2000)
		};
		return record;
	}
}
} // Boardserialization

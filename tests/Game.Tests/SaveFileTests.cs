/*
 * Round-trips SaveFile through SaveFileSerializer in memory. It covers the string and int maps, a
 * GameRecord with starting and current BoardState, events with extra parameters, an unknown
 * trailing field and an empty stream. RoundTrip rewinds the stream between writing and reading and
 * uses a separate serializer for each direction.
 */
using System.Collections.Generic;
using System.IO;
using BoardSerialization;
using Xunit;

public class SaveFileTests
{
	static SaveFile RoundTrip(SaveFile save)
	{
		var ms = new MemoryStream();
		new SaveFileSerializer().Serialize(ms, save);
		ms.Position = 0;
		return (SaveFile)new SaveFileSerializer().Deserialize(ms, new SaveFile(), typeof(SaveFile));
	}

	static BoardState State(int score, byte cell)
	{
		// The values include edge cases: turnsLeft 65535, fractional chances and a negative
		// difficulty.
		var s = new BoardState { m_Score = score, turnsTaken = 3, turnsLeft = 65535, rabbitChance = 0.25f, armadilloChance = 0.5f, currentPatternIndex = 2, currentPatternType = 7, currentPatternDifficulty = -1 };
		// A piece with all bits of m_State1 set and a second piece left at defaults show that both
		// extreme and zero values survive.
		s.m_PieceInfo.Add(new PlacedPieceInfo { m_PieceType = 4, m_GridIndex = cell, m_State1 = 0xFFFFFFFF, m_State2 = 9 });
		s.m_PieceInfo.Add(new PlacedPieceInfo { m_PieceType = 0, m_GridIndex = 0 });
		s.m_Inventory.Add(new InventoryItem { m_PieceType = 1, m_Count = 2, m_InventoryIndex = 4 });
		return s;
	}

	[Fact]
	public void SaveFileWithMapsAndGameRecordReadsBackEqual()
	{
		var save = new SaveFile();
		save.stringValues["name"] = "garden";
		save.stringValues["empty"] = "";
		save.intValues["zero"] = 0;
		save.intValues["neg"] = -5;
		save.boardState = new GameRecord { m_GameMode = 1, m_SerializationVersion = 2, m_GameVersion = "1.0.3", m_StartingState = State(0, 10), m_CurrentState = State(120, 77) };
		save.boardState.m_Events.Add(new EventDef(10, 77));
		// Event 200 is the grow code, which lies outside the board range.
		save.boardState.m_Events.Add(new EventDef(200, 0));
		save.boardState.m_EventExtraParameters.Add(new EventExtraParameters(3, 255));

		var read = RoundTrip(save);

		Assert.Equal(save.stringValues, read.stringValues);
		Assert.Equal(save.intValues, read.intValues);
		var r = read.boardState;
		Assert.Equal(1, r.m_GameMode);
		Assert.Equal(2, r.m_SerializationVersion);
		Assert.Equal("1.0.3", r.m_GameVersion);
		Assert.Equal(save.boardState.m_Events, r.m_Events);
		Assert.Equal(save.boardState.m_EventExtraParameters, r.m_EventExtraParameters);
		foreach (var (a, b) in new[] { (save.boardState.m_StartingState, r.m_StartingState), (save.boardState.m_CurrentState, r.m_CurrentState) })
		{
			Assert.Equal(a.m_PieceInfo, b.m_PieceInfo);
			Assert.Equal(a.m_Inventory, b.m_Inventory);
			Assert.Equal((a.m_Score, a.turnsTaken, a.turnsLeft, a.rabbitChance, a.armadilloChance, a.currentPatternIndex, a.currentPatternType, a.currentPatternDifficulty),
				(b.m_Score, b.turnsTaken, b.turnsLeft, b.rabbitChance, b.armadilloChance, b.currentPatternIndex, b.currentPatternType, b.currentPatternDifficulty));
		}
	}

	[Fact]
	public void UnknownTopLevelFieldSurvivesReadAndRewrite()
	{
		var ms = new MemoryStream();
		new SaveFileSerializer().Serialize(ms, new SaveFile { intValues = { ["a"] = 1 } });
		// field 9, varint 300
		ms.Write(new byte[] { 9 << 3, 0xAC, 0x02 });
		byte[] original = ms.ToArray();

		ms.Position = 0;
		var read = (SaveFile)new SaveFileSerializer().Deserialize(ms, new SaveFile(), typeof(SaveFile));
		var again = new MemoryStream();
		new SaveFileSerializer().Serialize(again, read);

		Assert.Equal(1, read.intValues["a"]);
		// Rewriting the read file must give identical bytes, so the unknown field 9 is kept and
		// written back after the known fields.
		Assert.Equal(original, again.ToArray());
	}

	[Fact]
	public void EmptyStreamReadsAsEmptySaveFile()
	{
		// An empty stream yields empty maps and a null boardState rather than an error.
		var read = (SaveFile)new SaveFileSerializer().Deserialize(new MemoryStream(), new SaveFile(), typeof(SaveFile));
		Assert.Empty(read.stringValues);
		Assert.Empty(read.intValues);
		Assert.Null(read.boardState);
	}
}

/// <summary>
/// State of one board round. The score, turn, creature-chance and pattern fields mirror
/// BoardSerialization.BoardState (see Util.SerializeBoardState/DeserializeBoardState).
/// </summary>
public class RoundData
{
    public int score;
    public ushort turnsTaken;
    public ushort turnsLeft;
    public float rabbitChance;
    public float armadilloChance;
    public byte currentPatternIndex;
    public PieceType currentPatternType;
    public int patternDifficulty;

    // Set when the score changed, so the board refreshes the score display.
    public bool pointDisplayDirty;
    public int numInventoryItemsUsed;

    public GuideCreature creature;

    // The round's record, the index of its last event and the event an undo goes back to.
    public BoardSerialization.GameRecord gameRecord;
    public int gameRecordCurrentIndex = -1;
    public int gameRecordUndoIndex = -1;
}

/// <summary>
/// A plant of the meta world. GamePiece.IsMetaPlant counts it as one, so it never highlights.
/// </summary>
public class GamePiece_Plant_Meta : GamePiece_Plant
{
}

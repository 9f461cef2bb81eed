using System.Collections.Generic;

/// <summary>
/// A pattern found on a grid: the board cells it covers and the piece matched in each.
/// </summary>
public class PatternInstance
{
    public List<GridCoordAxial> cells = new List<GridCoordAxial>();
    public List<GamePiece> pieces = new List<GamePiece>();
}

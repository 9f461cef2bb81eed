using System.Collections.Generic;

public static class PatternUtilities
{
    /// <summary>
    /// Looks for the pattern at every cell of the grid in all six rotations. A cell matches when a
    /// piece of its stack has the cell's type (Unspecified cells want wildcardType, and any piece
    /// when that is Unspecified too) or is a wild card with uses left. Excluded cells never match.
    /// </summary>
    public static bool FindAPatternMatch(HexGrid grid, HexPattern pattern, PieceType wildcardType, List<GridCoordAxial> exclude, out PatternInstance found)
    {
        foreach (GridCoordAxial origin in grid.gridLookup.Keys)
        {
            for (int rot = 0; rot < 6; rot++)
            {
                found = new PatternInstance();
                foreach (HexPattern.Cell cell in pattern.cells)
                {
                    GridCoordAxial off = cell.offset;
                    for (int i = 0; i < rot; i++)
                        off = new GridCoordAxial(-off.r, off.q + off.r); // 60 degrees
                    GridCoordAxial loc = new GridCoordAxial(origin.q + off.q, origin.r + off.r);
                    GamePiece piece = exclude.Contains(loc) ? null : MatchingPiece(grid, loc, cell.type == PieceType.Unspecified ? wildcardType : cell.type);
                    if (!piece)
                    {
                        found = null;
                        break;
                    }
                    found.cells.Add(loc);
                    found.pieces.Add(piece);
                }
                if (found != null)
                    return true;
            }
        }
        found = null;
        return false;
    }

    static GamePiece MatchingPiece(HexGrid grid, GridCoordAxial loc, PieceType type)
    {
        for (GamePiece p = grid.GetGamePieceAt(loc, false); p; p = p.StackedGamePiece())
        {
            GamePiece_WildCard wild = p as GamePiece_WildCard;
            if (!p.mGoingAway && (type == PieceType.Unspecified || p.mType == type || (wild && wild.CanBeUsed())))
                return p;
        }
        return null;
    }
}

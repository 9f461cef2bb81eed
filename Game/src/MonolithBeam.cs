using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A link between two monoliths in line on the grid, with the cells between them.
/// </summary>
public class MonolithBeam
{
    public GamePiece_Monolith mMonoA;
    public GamePiece_Monolith mMonoB;
    public List<GridCoordAxial> mCoveredTiles = new List<GridCoordAxial>();
    public GameObject mBeam; // the visual, may be null
}

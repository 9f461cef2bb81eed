using UnityEngine;

/// <summary>
/// A pattern asset: piece types at cell offsets from the pattern's origin cell.
/// </summary>
[CreateAssetMenu(menuName = "Hex Pattern")]
public class HexPattern : ScriptableObject
{
    [System.Serializable]
    public struct Cell
    {
        public GridCoordAxial offset;
        public PieceType type; // Unspecified takes the type the search or preview is given
    }

    public Cell[] cells;
}

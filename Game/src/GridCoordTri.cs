/*
 * A three-axis integer coordinate whose arithmetic and comparisons all work axis by axis, with
 * hashing consistent with its equality.
 */
namespace Evergarden.EMG.QA
{
/// <summary>
/// A coordinate on the three-axis triangle grid of the daily mosaic, with value equality.
/// </summary>
[System.Serializable]
public struct GridCoordTri : System.IEquatable<GridCoordTri>
{
    public int x;
    public int y;
    public int z;

    public GridCoordTri(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// Offsets combine per axis, e.g. (2, -1, 3) + (1, 0, 0) gives (3, -1, 3).
    /// </summary>
    public static GridCoordTri operator +(GridCoordTri a, GridCoordTri b) { return new GridCoordTri(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static GridCoordTri operator -(GridCoordTri a, GridCoordTri b) { return new GridCoordTri(a.x - b.x, a.y - b.y, a.z - b.z); }
    public bool Equals(GridCoordTri other) { return x == other.x && y == other.y && z == other.z; }
    public override bool Equals(object obj) { return obj is GridCoordTri && Equals((GridCoordTri)obj); }
    /// <summary>
    /// Multiplying by 397 between XORs keeps swapped values apart: (1, 2, 0) hashes to 399 × 397
    /// and (2, 1, 0) to 795 × 397.
    /// </summary>
    public override int GetHashCode() { return (x * 397 ^ y) * 397 ^ z; }
    public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
}
}

/// <summary>
/// An axial hex coordinate (q, r). A value type with value equality, so it works as a
/// dictionary key and with List.Contains.
/// </summary>
[System.Serializable]
public struct GridCoordAxial : System.IEquatable<GridCoordAxial>
{
    public int q;
    public int r;

    public GridCoordAxial(int q, int r)
    {
        this.q = q;
        this.r = r;
    }

    public bool Equals(GridCoordAxial other) { return q == other.q && r == other.r; }
    public override bool Equals(object obj) { return obj is GridCoordAxial && Equals((GridCoordAxial)obj); }
    public override int GetHashCode() { return q * 397 ^ r; }
    public static bool operator ==(GridCoordAxial a, GridCoordAxial b) { return a.Equals(b); }
    public static bool operator !=(GridCoordAxial a, GridCoordAxial b) { return !a.Equals(b); }
    public override string ToString() { return "(" + q + ", " + r + ")"; }
}

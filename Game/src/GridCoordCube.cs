/// <summary>
/// A cube hex coordinate; x + y + z is 0 for every cell.
/// </summary>
public class GridCoordCube
{
    public int x;
    public int y;
    public int z;

    public GridCoordCube(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
}

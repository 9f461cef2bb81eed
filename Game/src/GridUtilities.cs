using UnityEngine;

/// <summary>
/// Hex-grid maths for pointy-top hexes on the XZ plane: axial (q, r) with cube x = q, z = r,
/// y = -q - r. Directions 0..5 run counter-clockwise starting at +q (east).
/// </summary>
public static class GridUtilities
{
    /// <summary>
    /// Distance from a cell's centre to its corners, in grid-local units.
    /// </summary>
    public const float GRID_RADIUS = 1f;

    static readonly int[,] cubeDirections = { { 1, -1, 0 }, { 1, 0, -1 }, { 0, 1, -1 }, { -1, 1, 0 }, { -1, 0, 1 }, { 0, -1, 1 } };

    public static GridCoordCube ConvertAxialToCube(GridCoordAxial axial)
    {
        return new GridCoordCube(axial.q, -axial.q - axial.r, axial.r);
    }

    public static GridCoordAxial ConvertCubeToAxial(GridCoordCube cube)
    {
        return new GridCoordAxial(cube.x, cube.z);
    }

    public static GridCoordCube cubeDirection(int dir)
    {
        return new GridCoordCube(cubeDirections[dir, 0], cubeDirections[dir, 1], cubeDirections[dir, 2]);
    }

    public static GridCoordCube AddCubeCoord(GridCoordCube a, GridCoordCube b)
    {
        return new GridCoordCube(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static GridCoordCube ScaleCubeCoord(GridCoordCube c, int factor)
    {
        return new GridCoordCube(c.x * factor, c.y * factor, c.z * factor);
    }

    /// <summary>
    /// The neighbour in direction dir, or null for a direction outside 0..5.
    /// </summary>
    public static GridCoordCube CubeNeighbor(GridCoordCube c, int dir)
    {
        if (dir < 0 || dir > 5)
            return null;
        return AddCubeCoord(c, cubeDirection(dir));
    }

    public static void GetAdjacentAxialLocations(GridCoordAxial loc, GridCoordAxial[] outLocations)
    {
        for (int i = 0; i < 6; i++)
        {
            outLocations[i] = new GridCoordAxial(loc.q + cubeDirections[i, 0], loc.r + cubeDirections[i, 2]);
        }
    }

    public static Vector3 CubeToPosition(GridCoordCube c, float radius)
    {
        return new Vector3(radius * Mathf.Sqrt(3f) * (c.x + c.z * 0.5f), 0f, radius * 1.5f * c.z);
    }

    /// <summary>
    /// The cell whose centre is nearest to a grid-local position (cube rounding).
    /// </summary>
    public static GridCoordAxial PositionToAxial(Vector3 localPos, float radius)
    {
        float fz = localPos.z / (1.5f * radius);
        float fx = localPos.x / (Mathf.Sqrt(3f) * radius) - fz * 0.5f;
        float fy = -fx - fz;
        int rx = Mathf.RoundToInt(fx), ry = Mathf.RoundToInt(fy), rz = Mathf.RoundToInt(fz);
        float dx = Mathf.Abs(rx - fx), dy = Mathf.Abs(ry - fy), dz = Mathf.Abs(rz - fz);
        if (dx > dy && dx > dz)
            rx = -ry - rz;
        else if (dz >= dy)
            rz = -rx - ry;
        return new GridCoordAxial(rx, rz);
    }

    /// <summary>
    /// World-space unit vector pointing from a cell towards its neighbour in direction dir.
    /// </summary>
    public static Vector3 CubeDirToVectorDir(int dir, Transform gridTransform)
    {
        Vector3 local = CubeToPosition(cubeDirection(dir), 1f);
        return gridTransform.TransformDirection(local).normalized;
    }

    public static int ConvertRowColToGridIdx(int row, int col, int width, int height)
    {
        return row * width + col;
    }

    public static void ConvertGridIdxToRowAndCol(int idx, out int row, out int col, int width)
    {
        row = idx / width;
        col = idx % width;
    }
}

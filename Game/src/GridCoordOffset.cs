/*
 * Plain column and row pair, public and mutable after construction.
 */
using UnityEngine;

public class GridCoordOffset
{
    public int column;
    public int row;

    public GridCoordOffset(int Column, int Row)
    {
        column = Column;
        row = Row;
    }
}

/*
 * Serializable row and column pair, so Unity can store it in inspector data.
 */
using UnityEngine;
[System.Serializable]
public struct GridLocation {
    public GridLocation(int row, int col)
    {
        mRow = row;
        mCol = col;
    }
    public int mRow;
    public int mCol;
}

/*
 * Checks the hex grid maths over a 15 by 15 range of axial coordinates, and checks how HexGrid
 * stacks pieces on one cell. Distance is the hex distance, half the sum of the three cube
 * coordinate differences.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GridTests
{
	static int Distance(GridCoordAxial a, GridCoordAxial b)
	{
		// In cube form the third difference is -(dq+dr); for example, from (0,0) to (2,-1) the
		// distance is (2+1+1)/2 = 2.
		int dq = a.q - b.q, dr = a.r - b.r;
		return (Mathf.Abs(dq) + Mathf.Abs(dr) + Mathf.Abs(dq + dr)) / 2;
	}

	[Fact]
	public void NeighboursAndPositionsRoundTripOverTheBoard()
	{
		var around = new GridCoordAxial[6];
		for (int q = -7; q <= 7; q++)
			for (int r = -7; r <= 7; r++)
			{
				var cell = new GridCoordAxial(q, r);
				GridUtilities.GetAdjacentAxialLocations(cell, around);
				Assert.Equal(6, around.Distinct().Count());
				Assert.All(around, n => Assert.Equal(1, Distance(cell, n)));
				// Each of the six cube directions, mapped back to axial, must be among the six
				// adjacent cells.
				Assert.All(Enumerable.Range(0, 6), d => Assert.Contains(GridUtilities.ConvertCubeToAxial(GridUtilities.CubeNeighbor(GridUtilities.ConvertAxialToCube(cell), d)), around));

				Vector3 pos = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(cell), GridUtilities.GRID_RADIUS);
				Assert.Equal(cell, GridUtilities.PositionToAxial(pos, GridUtilities.GRID_RADIUS));
				// An offset of 0.4 on x and -0.4 on z from the centre must still round to the same
				// cell.
				Assert.Equal(cell, GridUtilities.PositionToAxial(pos + new Vector3(0.4f, 0f, -0.4f), GridUtilities.GRID_RADIUS));
				Vector3 next = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(around[0]), GridUtilities.GRID_RADIUS);
				// Centres of neighbouring cells must be √3 apart at GRID_RADIUS, to three
				// decimals.
				Assert.Equal(Mathf.Sqrt(3f), Vector3.Distance(pos, next), 3);
			}
	}

	[Fact]
	public void StacksKeepTheirTopWhenAPieceBelowIsRemoved()
	{
		InProcess.Reset();
		HexGrid grid = new GameObject("Grid").AddComponent<HexGrid>();
		var cell = new GridCoordAxial(1, -1);
		GameObject root = new GameObject("Root"), middle = new GameObject("Middle"), top = new GameObject("Top");
		grid.AddObjectToGrid(root, cell);
		grid.StackObject(root, middle);
		grid.StackObject(middle, top);

		Assert.Same(top, grid.GetTopMostObject(root));
		Assert.Same(top, grid.GetObjectAt(cell));
		Assert.Same(root, grid.GetObjectAt(cell, false));

		// After a step, removing the middle piece leaves the top linked directly on the root, so
		// the stack keeps its top.
		grid.DestroyGridObject(middle, true);
		Engine.Step(0.1f);
		Assert.Same(top, grid.GetStackedObject(root));
		Assert.Same(top, grid.GetObjectAt(cell));

		grid.DestroyGridObject(root);
		Engine.Step(0.1f);
		// Destroying the root also destroys the piece stacked on it; a destroyed Unity object
		// compares as false.
		Assert.False(grid.GetObjectAt(cell));
		Assert.False(top);
		Assert.Null(grid.GetGamePieceAt(cell));
	}
}

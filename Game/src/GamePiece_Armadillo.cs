/*
 * Makes an armadillo piece hop once per turn end onto a random neighboring cell whose top piece is
 * Dirt. GetNextDirection collects the qualifying directions, and DoAMove restacks the armadillo on
 * that cell and turns it to face the hop. DoAMove then starts the move through BoardHandler,
 * records the hop as a non-player event and checks the new cell for a beam. Custom events can also
 * pair it with an adjacent Griefer or send it flying off a beam, and FlyAway detaches it from its
 * tile.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GamePiece_Armadillo : GamePiece
{
    public override void PostSpawnInit(HexGrid grid)
    {
        base.PostSpawnInit(grid);
        Animator anim = GetComponentInChildren<Animator>();
        if (anim)
        {
            anim.SetBool("unlocked", true);
        }
    }

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        // The base call runs the definition's event actions and handles the turn-end work shared
        // by all pieces before the armadillo reacts.
        base.OnGameplayEvent(type, ownerGrid, customEventName);
        switch (type)
        {
            case GameplayEventType.Spawned:
                break;
            case GameplayEventType.TurnFinished:
                // Moves on the main board's grid, whichever grid sent the event.
                DoAMove(BoardHandler.Instance().grid);
                break;
            case GameplayEventType.CustomEventName:
                if (customEventName == "CheckAdjacent")
                {
                    CheckForAdjacentCreature();
                }
                if (customEventName == "BeamCreated")
                {
                    CheckOnBeam(gridLocation);
                }
                break;
            case GameplayEventType.FlyAway:
                // Unparenting detaches it from the stacked tile so it can leave the board.
                transform.parent = null;
                break;
        }
    }

    private static BoardHandler.FinishedMoveDelegate lf;

    /// <summary>
    /// Picks a random direction 0..5 whose neighbor's top object is Dirt, or -1 if none.
    /// </summary>
    private int GetNextDirection(HexGrid grid)
    {
        GridCoordCube cubeLoc = GridUtilities.ConvertAxialToCube(this.gridLocation);
        List<int> possibles = new List<int>();
        // Directions 0..5 are the six hex sides passed to CubeNeighbor.
        for (int i = 0; i < 6; i++)
        {
            GridCoordCube neighborCube = GridUtilities.CubeNeighbor(cubeLoc, i);
            if (neighborCube != null)
            {
                GridCoordAxial neighborLoc = GridUtilities.ConvertCubeToAxial(neighborCube);
                GameObject neighborObject = grid.GetObjectAt(neighborLoc);
                if (neighborObject != null)
                {
                    GamePiece topPiece = grid.GetTopMostObject(grid.GetObjectAt(neighborLoc)).GetComponent<GamePiece>();
                    // A cell already topped by another piece, such as a second armadillo, is not
                    // Dirt on top, so the armadillo never hops onto an occupied tile.
                    if (topPiece != null && topPiece.mType == PieceType.Dirt)
                    {
                        possibles.Add(i);
                    }
                }
            }
        }
        if (possibles.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound. With possibles {1, 4}, it
            // picks index 0 or 1, giving direction 1 or 4.
            return possibles[UnityEngine.Random.Range(0, possibles.Count)];
        }
        return -1;
    }

    public void DoAMove(HexGrid grid)
    {
        int iDir = GetNextDirection(grid);
        // A result of -1 means no Dirt neighbor, so the armadillo stays put this turn.
        if (iDir == -1)
        {
            return;
        }
        GridCoordCube cubeLoc = GridUtilities.ConvertAxialToCube(this.gridLocation);

        GridCoordCube neighbor = GridUtilities.CubeNeighbor(cubeLoc, iDir);
        GridCoordAxial coord = GridUtilities.ConvertCubeToAxial(neighbor);

        // Reparented to the target tile before the move so the stack matches the tween's
        // destination.
        grid.GetGamePieceAt(coord).SetStackedGamePiece(this.gameObject);
        // Empty callback: nothing needs to happen when the move finishes.
        BoardHandler.FinishedMoveDelegate onMoveFinished = delegate (GameObject me)
        {
        };

        Vector3 dir = GridUtilities.CubeDirToVectorDir(iDir, myGrid.transform);
        Quaternion rot = Quaternion.LookRotation(dir, Vector3.up);

        this.transform.rotation = rot;
        Animator anim = GetComponentInChildren<Animator>();
        if (anim)
        {
            anim.SetTrigger("jump");
        }

        // The starting cell is saved before the move call, so the recorded event still has the
        // origin even if the move updates gridLocation.
        GridCoordAxial oldGridLoc = gridLocation;
        BoardHandler.Instance().MoveStackedObject(this, coord, .5f, onMoveFinished, false);
        BoardHandler handler = BoardHandler.Instance();
        // Cells are indexed relative to the board's center tile, the same encoding DoDragRelease
        // uses.
        byte from = BoardSerialization.Util.AxialCoordToGridIdx(oldGridLoc, handler.centerTileLocation);
        byte to = BoardSerialization.Util.AxialCoordToGridIdx(coord, handler.centerTileLocation);

        // Records the move with the old and new cell indices so it can be replayed.
        handler.RecordNonPlayerEvent(new BoardSerialization.EventDef(from, to));
        // The beam test uses the destination cell. A hit raises FlyAway, which unparents the
        // armadillo.
        CheckOnBeam(coord);
    }

    public void OnEagleIncoming()
    {
        Animator anim = GetComponentInChildren<Animator>();
        if (anim)
        {
            anim.SetTrigger("lookUp");
        }
    }

}

/*
 * Drives a board rabbit that hops one hex per player action in a fixed direction. On spawn it
 * picks a random direction. Each time WorldInteraction.playerActionIndex changes, it jumps to the
 * next tile. It removes a plant or pickup it lands on and records the move for board
 * serialization. Once the tile ahead is blocked or it lands on a beam tile, it digs away, and
 * after that it no longer moves. Only the direction is saved and restored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Rabbit : GamePiece {
	/// <summary>
	/// This is a hex direction index from 0 to 5, used with GridUtilities and saved in m_State1.
	/// </summary>
	private int		direction = 0;
	private int		lastMovePlayerActionIndex = 0;
	private bool	isMoving = false;

	private Coroutine moveCoroutine;
	private GamePiece currentTargetPiece = null;

	public override BoardSerialization.PlacedPieceInfo SerializePieceInfo() {
		BoardSerialization.PlacedPieceInfo info = new BoardSerialization.PlacedPieceInfo();

		info.m_State1 = (uint)direction;
		return info;
	}

	public override void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo) {
		SetDirection((int)pieceInfo.m_State1);
	}

	public override void PostSpawnInit(HexGrid grid)
    {
        base.PostSpawnInit(grid);
		Animator animator = base.GetComponentInChildren<Animator>();
		if (animator) {
			animator.SetBool("unlocked", true);
		}
		// Starting from the current index means the rabbit waits for the next player action before
		// its first hop.
		lastMovePlayerActionIndex = WorldInteraction.playerActionIndex;
	}

	void InitializeRandomDirection() {
		// test all 6, build array of valid direcitons
		List<int> validDirections = new List<int>();
		GridCoordCube myCoord = GridUtilities.ConvertAxialToCube(gridLocation);
		// A direction qualifies when the tile two steps along it holds a piece that is neither
		// Rock nor Water. The offset is the unit cube direction scaled by 2 and added to the
		// rabbit's own cube coordinate.
		for (int d = 0; d < 6; ++d) {
			// rabbits need an empty spot 2 over
			GridCoordCube cubeDirOffset = GridUtilities.ScaleCubeCoord(GridUtilities.cubeDirection(d), 2);
			GridCoordCube twoOverCube = GridUtilities.AddCubeCoord(cubeDirOffset, myCoord);
			GridCoordAxial twoOverCoord = GridUtilities.ConvertCubeToAxial(twoOverCube);
			GamePiece twoOverPiece = myGrid.GetGamePieceAt(twoOverCoord, false);
			if(twoOverPiece && twoOverPiece.mType != PieceType.Rock && twoOverPiece.mType != PieceType.Water) {
				validDirections.Add(d);
			}
		}

		// If no direction qualifies, the error is logged and direction keeps its previous value,
		// which is 0 for a new rabbit.
		if(validDirections.Count == 0) {
			Debug.LogError("no valid rabbit directions!");
			return;
		}
		int randomDirection = validDirections[Random.Range(0, validDirections.Count)];
		SetDirection(randomDirection);
	}

	void SetDirection(int dir) {
		direction = dir;
		Vector3 dirVect = GridUtilities.CubeDirToVectorDir(direction, myGrid.transform);
		Quaternion dirQ = Quaternion.LookRotation(dirVect, Vector3.up);
		transform.rotation = dirQ;
	}

	GridCoordAxial GetNextSpot(int whichDirection) {
		return GridUtilities.ConvertCubeToAxial(
			GridUtilities.CubeNeighbor(GridUtilities.ConvertAxialToCube(gridLocation), whichDirection));
	}

	bool IsBeam(HexGrid grid, GridCoordAxial loc) {
		foreach(MonolithBeam beam in grid.mBeams) {
			if(beam.mCoveredTiles.Contains(loc)) {
				return true;
			}
		}
		return false;
	}

	void SetAndReparentTarget() {
		GamePiece targetPiece = transform.parent.GetComponent<GamePiece>();
		// This runs right after the rabbit is stacked on its new tile. If its parent is a plant or
		// a pickup, the rabbit takes over that piece's parent and detaches the piece. The piece is
		// then marked going away, and DestroyTargetPiece removes it once the hop ends.
		if((targetPiece && targetPiece.IsPlant()) || targetPiece as GamePiece_Pickup != null) {
			Transform plantParent = targetPiece.transform.parent;
			transform.SetParent(plantParent);
			targetPiece.transform.SetParent(null);
			currentTargetPiece = targetPiece;
			currentTargetPiece.mGoingAway = true;
		}
	}

	void DestroyTargetPiece() {
		if(currentTargetPiece) {
			BoardHandler.Instance().DestroyPlant(currentTargetPiece);
			currentTargetPiece = null;
		}
	}

	public void DoAMove(HexGrid grid) {
		// A rabbit that is digging away, or that has reached a beam, ignores all further moves.
		if(mGoingAway) {
			return;
		}
		GridCoordAxial target = GetNextSpot(direction);
		// If the tile ahead is empty, a RollingStone or a Monolith, the rabbit digs away instead
		// of moving.
		if(!IsValidMoveTarget(grid, target) && !mGoingAway) {
			GoAway();
			return;
		}

		if(IsCreature(grid, target)) {	// rabbits aren't allowed to go on creature spawn
			return;
		}

		// if we're already moving, we need to wipe out the current target
		if(isMoving) {
			// A hop still in progress is cut short. Its target is destroyed now and its
			// interpolation is stopped, so that hop's onMoveFinished never runs.
			DestroyTargetPiece();
			if(moveCoroutine != null) {
				// cancel coroutines
				StopCoroutine(moveCoroutine);
				moveCoroutine = null;
			}
		}

		isMoving = true;

		GridCoordAxial prevCoord = gridLocation;

		// update board state
		grid.GetGamePieceAt(target, true).SetStackedGamePiece(gameObject);
		// Board state changes at once, before the half-second animation, so any later logic
		// already sees the rabbit on the target tile.
		gridLocation = target;

		// When the hop lands, this removes the eaten piece. It then looks one tile further and
		// digs away if that tile is blocked. Finally it checks for a beam and clears isMoving.
		BoardHandler.FinishedMoveDelegate onMoveFinished = delegate (GameObject me) {
			DestroyTargetPiece();
			GridCoordAxial nextPlace = GetNextSpot(direction);
			if(!IsValidMoveTarget(myGrid, nextPlace) && !mGoingAway) {
				GoAway();
			}
			CheckOnBeam(gridLocation);
			isMoving = false;
		};

		Animator animator = GetComponentInChildren<Animator>();
		if (animator) {
			animator.SetTrigger("jump");
		}

		Vector3 targetPos = grid.CalculateObjectWorldPosForGridPosition(target);
		moveCoroutine = StartCoroutine(EffectsUtilities.InterpolateObjectPos(transform.position, targetPos, transform, 0.5f, onMoveFinished));

		if (IsBeam(grid, target))
		{
			// Setting the flag now, mid-hop, stops the landing callback from also calling GoAway,
			// and it blocks any later DoAMove.
			mGoingAway = true;
		}

		// check for target
		SetAndReparentTarget();

		// The source and destination are recorded as grid indices relative to the board's center
		// tile.
		BoardHandler boardInst = BoardHandler.Instance();
		byte src = BoardSerialization.Util.AxialCoordToGridIdx(prevCoord, boardInst.centerTileLocation);
		byte dest = BoardSerialization.Util.AxialCoordToGridIdx(target, boardInst.centerTileLocation);
		boardInst.RecordNonPlayerEvent(new BoardSerialization.EventDef(src, dest));
	}

	bool IsValidMoveTarget(HexGrid grid, GridCoordAxial loc) {
		GamePiece p = grid.GetGamePieceAt(loc, true);
		if (p == null) {
			return false;
		}
		if (p.mType == PieceType.RollingStone || p.mType == PieceType.Monolith) {
			return false;
		}
		return true;
	}

	bool IsCreature(HexGrid grid, GridCoordAxial loc) {
		GamePiece p = grid.GetGamePieceAt(loc, true);
		if (p == null) {
			return false;
		}
		if (p.mType == PieceType.Griefer || p.mType == PieceType.RabbitHole) {
			return true;
		}
		return false;
	}

	public void OnEagleIncoming() 
	{
		Animator animator = GetComponentInChildren<Animator>();
		if (animator) 
        {
            animator.SetTrigger("lookUp");
		}
	}

	public void GoAway() {
		StartCoroutine(DoGoAway());
	}

	IEnumerator DoGoAway() {
		// StartCoroutine runs this body at once up to its yield break. The flag is therefore set
		// and DigAway is raised before GoAway returns. In this class DigAway matches no custom
		// case, so only the base handler acts on it.
		mGoingAway = true;
        OnGameplayEvent(GameplayEventType.CustomEventName, myGrid, "DigAway");
		yield break;
	}

    override public void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null) {
		base.OnGameplayEvent(type, ownerGrid, customEventName);
		switch (type) {
		case GameplayEventType.Spawned:
			InitializeRandomDirection();
			break;
		case GameplayEventType.PlayerActionExecuted:
		case GameplayEventType.TurnFinished:
			// Both PlayerActionExecuted and TurnFinished can arrive for the same action. The index
			// comparison allows one hop per action: if both fire for action 5, the first hops and
			// stores 5, and the second is skipped.
			if(WorldInteraction.playerActionIndex != lastMovePlayerActionIndex) {
				lastMovePlayerActionIndex = WorldInteraction.playerActionIndex;
				DoAMove(BoardHandler.Instance().grid);
			}
			break;
		case GameplayEventType.CustomEventName:
            if(customEventName == "CheckAdjacent" && !mGoingAway) {
				CheckForAdjacentCreature();
			}
            if(customEventName == "BeamCreated") {
				CheckOnBeam(gridLocation);
			}
            break;
		case GameplayEventType.FlyAway:
            // Detaching the parent separates the rabbit from the tile piece it was stacked on.
            transform.parent = null;
            break;
		default:
			break;
		}
	}
}

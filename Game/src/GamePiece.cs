/*
 * Base behaviour for a piece on a hex grid. When spawned it registers itself as a drop target.
 * Highlight effects run as coroutines chosen by SetHighlightState. Stacked pieces are tracked as
 * tagged child transforms under a socket or under the piece's own transform. Gameplay events start
 * the definition's action lists on the action engine, and per-piece and static counters record how
 * many are still running, so callers can wait on AnyGamePieceRunningActionObject. Subclasses
 * override the serialize, event, turn-end and drag hooks; PostSpawnInit must run before any
 * InventoryDragHover highlight, because it creates the shared hover object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class GamePiece : ScriptObjectBase, DragDestinationHandler
{
    public GamePieceDefinition pieceDefinition;

    public bool bCanBeSelected;
    public PieceType mType;
    public int pointValue;
    public string specialTag;
    public Transform stackedObjectSocket; // specific transform on which to pin the "stacked object"

    [System.NonSerialized]
    public HexGrid myGrid;

    /// <summary>
    /// Pooled valid-target highlight, set only while DoValidTargetFlashing runs;
    /// RecycleHighlightPiece clears it and returns it to the pool keyed by GetValidTargetPrefab.
    /// </summary>
    private GameObject myHighlightPiece;

    public static int PLANT_SEEDLING_LEVELS = 1;

    /// <summary>
    /// Action lists still running for this piece; globalNumActionsRunning sums these across all
    /// pieces and is lowered only alongside a positive per-piece count, until StaticReset zeroes
    /// it.
    /// </summary>
    int numActionObjectsRunning;
    static int globalNumActionsRunning;


    [System.NonSerialized]
    protected HighlightState mHighlightState;

    public GameObject myFruit;

    public GridCoordAxial gridLocation;


    public static string TAG_STACKED = "Stacked"; // "what tag on this GameObject to use to determine its a Stacked object"

    /// <summary>
    /// One hover highlight shared by every piece; the first PostSpawnInit creates it, and it moves
    /// to whichever piece enters InventoryDragHover.
    /// </summary>
    static GameObject superHighLight;


    /// <summary>
    /// Set once a piece has started leaving, by flying away or by a creature collision, so
    /// CheckForAdjacentCreature neither starts nor joins another collision for it.
    /// </summary>
    public bool mGoingAway;


    public static void StaticReset()
    {
        globalNumActionsRunning = 0;
    }


    public HighlightState CurrentState
    {
        get { return mHighlightState; }
        set { mHighlightState = value; }
    }

    public void IncrementActionCount()
    {
        numActionObjectsRunning++;
        globalNumActionsRunning++;
    }

    /// <summary>
    /// The guard stops either counter from dropping for a piece that has nothing running, so an
    /// extra call leaves the global count untouched.
    /// </summary>
    public void DecrementActionCount()
    {
        if (numActionObjectsRunning > 0)
        {
            numActionObjectsRunning--;
            globalNumActionsRunning--;
        }
    }

    public virtual void PostSpawnInit(HexGrid inGrid)
    {
        // myGrid keeps the first grid it was given; inGrid still decides the drag mode below.
        if (myGrid == null)
        {
            myGrid = inGrid;
        }

        // gameplay GridPieces might still have dragging enabled, but only the dragging for gameplay-drag, not inventory-drag
        bool useGameplayDrag = (BoardHandler.Instance() != null) && (BoardHandler.Instance().grid == inGrid);


        // Pieces on the board's own grid accept drops only in the gameplay tile-drop state; pieces
        // on any other grid accept inventory drags instead.
        WorldInteraction.Instance().AddDragDestination(this.transform, this, useGameplayDrag ? GameState.GameplayDrag_TileDropTargets : GameState.InventoryDrag);

        if (superHighLight == null)
        {
            superHighLight = Instantiate(GardenGame.Instance().hoverHighlightPrefab);
            superHighLight.SetActive(false);
        }
    }


    public virtual BoardSerialization.PlacedPieceInfo SerializePieceInfo()
    {
        return new BoardSerialization.PlacedPieceInfo();
    }

    public virtual void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo)
    {

    }

    public virtual void SetHighlightState(HighlightState state)
    {
        // Re-entering the current state does nothing, so effect coroutines are never started
        // twice; a real change always runs the old state's exit before the new state's entry.
        if (state != mHighlightState) // only do transition if this is a new state...
        {
            // exit current state
            switch (mHighlightState)
            {
                case HighlightState.ValidTarget:
                    StopValidTargetFlashing();
                    break;
                case HighlightState.Selected:
                    StopSelectionEffect();
                    break;
                case HighlightState.GameplayDragHover:
                    StopValidTargetFlashing(); // just use same flashing effect
                    break;
                case HighlightState.InventoryDragHover:
                    superHighLight.SetActive(false);
                    break;
            }

            // enter new state
            mHighlightState = state;
            // Coroutines are started by name so the Stop methods can end them by the same name.
            // ValidTarget and GameplayDragHover share the flashing coroutine, which reads
            // mHighlightState each frame to pick its scale range; moving between those two stops
            // and restarts it with a fresh highlight piece.
            switch (mHighlightState)
            {
                case HighlightState.Default:
                    break;
                case HighlightState.Hovering:
                    break;
                case HighlightState.Selected:
                    StartCoroutine("DoSelectionEffect");
                    break;
                case HighlightState.ValidTarget:
                    StartCoroutine("DoValidTargetFlashing");
                    break;
                case HighlightState.GameplayDragHover:
                    StartCoroutine("DoValidTargetFlashing");
                    break;
                case HighlightState.InventoryDragHover:
                     
                    // The shared hover highlight goes to the stack socket, or to the piece itself
                    // when it has none.
                    Transform stackTrans = this.StackPositionTransform();
                    superHighLight.transform.SetPositionAndRotation(stackTrans.position, stackTrans.rotation);
                    superHighLight.SetActive(true);
                    break;
            }
        }
    }

    public virtual bool CanBeSelected()
    {
        return bCanBeSelected;
    }

    public bool CanBeHighlighted()
    {
        if (IsMetaPlant())
        {
            return false;
        }
        return (CanBeSelected() || mHighlightState == HighlightState.ValidTarget);
    }

    public bool IsPlant()
    {
        // Relies on PieceType's declaration order: a type counts as a plant when it falls in
        // either inclusive range.
        return ((mType >= PieceType.BulbSeedling) && (mType <= PieceType.MetaPlant)) ||
               ((mType >= PieceType.MetaBulb) && (mType <= PieceType.MetaCactus));
    }


    public bool IsMetaPlant()
    {
        // True either by type range or by the component being a GamePiece_Plant_Meta, whatever
        // mType holds.
        return ((mType >= PieceType.MetaBulb) && (mType <= PieceType.MetaCactus)) || (this is GamePiece_Plant_Meta);
    }

    public GameObject GetHoverHighlightPrefab()
    {
        if (pieceDefinition && pieceDefinition.overrideHoverHighlightPrefab)
            return pieceDefinition.overrideHoverHighlightPrefab;

        return GardenGame.Instance().hoverHighlightPrefab;
    }

    public GameObject GetValidTargetPrefab()
    {
        // A definition's override prefab wins, otherwise the game-wide default;
        // RecycleHighlightPiece calls this too, so the piece goes back to the pool it came from.
        if (pieceDefinition && pieceDefinition.overrideValidTargetPrefab)
            return pieceDefinition.overrideValidTargetPrefab;

        return GardenGame.Instance().validTargetHighlightPrefab;
    }

    // This function supplies the full "flashing" highlight behaviour for valid targets
    protected virtual IEnumerator DoValidTargetFlashing()
    {
        if (myHighlightPiece != null)
        {
            Debug.LogError("Error! starting valid target flashing while we already have a target.", myHighlightPiece);
        }
        myHighlightPiece = ObjectPools.Instance().GetGeneric(GetValidTargetPrefab());
        myHighlightPiece.name = "ValidTargetHighlight";

        Vector3 stackPosition = this.transform.position;
        Quaternion stackRotation = this.transform.rotation;

        // if we're dealing with a stacked object...
        {
            // The highlight sits StackHeight above the piece's origin; for example, a piece at y 1
            // with stackHeight 0.5 gets it at y 1.5. A socket, when set, overrides both position
            // and rotation.
            stackPosition = this.transform.position + new Vector3(0f, StackHeight(), 0f);
            stackRotation = this.transform.rotation;
        }

        if (stackedObjectSocket)
        {
            stackPosition = stackedObjectSocket.position;
            stackRotation = stackedObjectSocket.rotation;
        }

        myHighlightPiece.transform.position = stackPosition;
        myHighlightPiece.transform.rotation = stackRotation;

        // Loop until asked to stop
        while (true)
        {
            // The sine maps pct into 0 to 1; a valid target then scales into 0.3 to 0.5 and a drag
            // hover into 0.7 to 0.9, so a hover pulses larger. For example, sin 0 gives 0.5, which
            // becomes 0.4 or 0.8.
            float pct = (Mathf.Sin(Time.time * 5f) + 1f) / 2f;
            if (mHighlightState == HighlightState.ValidTarget)
            {
                pct = Mathf.Lerp(0.3f, 0.5f, pct);
            }
            else
            {
                pct = Mathf.Lerp(0.7f, 0.9f, pct);
            }

            // scale in X and Z only
            myHighlightPiece.transform.localScale = new Vector3(pct, myHighlightPiece.transform.localScale.y, pct);

            // Loops every frame until StopValidTargetFlashing stops it by name.
            yield return null;
        }
    }

    protected virtual void StopValidTargetFlashing()
    {
        StopCoroutine("DoValidTargetFlashing");
        RecycleHighlightPiece();
    }

    public void RecycleHighlightPiece()
    {
        if (myHighlightPiece)
        {
            ObjectPools.Instance().RecycleGeneric(GetValidTargetPrefab(), myHighlightPiece);
            this.myHighlightPiece = null;
        }
    }

    IEnumerator DoSelectionEffect()
    {
        float time = 0f;
        while (true)
        {
            Transform t = this.transform;
            // Only Y is scaled: cos(time*10) is mapped to 0 to 1 and lerped to a scale of 1 to
            // 1.5, so time 0 gives 1.5. StopSelectionEffect restores unit scale.
            float scale = Mathf.Lerp(1f, 1.5f, (Mathf.Cos(time * 10f) + 1f) / 2f); // speed
            t.localScale = new Vector3(1, scale, 1);
            yield return null;
            time += Time.deltaTime;
        }
    }

    void StopSelectionEffect()
    {
        StopCoroutine("DoSelectionEffect");
        this.transform.localScale = Vector3.one;
    }

    Renderer[] ChildRenderers()
    {
        return this.gameObject.GetComponentsInChildren<Renderer>();
    }

    public GamePiece StackedGamePiece()
    {
        GameObject found = null;

        // Only direct children of the socket, or of the piece itself when there is no socket, are
        // checked. The first child tagged Stacked wins, and null is returned if that child has no
        // GamePiece.
        Transform checkParent = stackedObjectSocket != null ? stackedObjectSocket : this.transform;
        for (int i = 0; i < checkParent.childCount; i++)
        {
            Transform t = checkParent.GetChild(i);
            if (t.CompareTag(GamePiece.TAG_STACKED))
            {
                found = t.gameObject;
                break;
            }
        }
        return found != null ? found.GetComponent<GamePiece>() : null;
    }

    public GamePiece ParentMostGamePiece()
    {
        GamePiece parent = this;
        GamePiece found = null;

        // Climbs parents while each has a GamePiece and returns the highest one; a stone under a
        // plant under dirt yields the dirt. A piece with no GamePiece parent returns itself.
        do
        {
            found = parent.transform.parent ? parent.transform.parent.GetComponent<GamePiece>() : null;
            parent = found != null ? found : parent;
        }
        while (found != null);
        return parent;
    }

    public void SetStackedGamePiece(GameObject stackedPiece, bool setPosition = false)
    {
        // StackedGamePiece finds the piece by this tag, and IsValidDragTargetFor relies on it to
        // treat the cell as occupied.
        stackedPiece.tag = GamePiece.TAG_STACKED;

        Transform parentTransform = StackPositionTransform();
        // Without setPosition the piece keeps its world position; it goes under the socket when
        // there is one, where StackedGamePiece looks for it.
        if (setPosition)
        {
            if (stackedObjectSocket)
            {
                stackedPiece.transform.position = stackedObjectSocket.position;
                stackedPiece.transform.rotation = stackedObjectSocket.rotation;
                parentTransform = stackedObjectSocket;
            }
            else
            {
                Vector3 stackPosition = this.transform.position;
                // Without a socket only the height changes: the piece lands StackHeight above this
                // origin and keeps its own rotation.
                stackPosition.y += this.StackHeight();
                stackedPiece.transform.position = stackPosition;
            }
        }
        stackedPiece.transform.SetParent(parentTransform);

        GamePiece gp = stackedPiece.GetComponent<GamePiece>();
        if (gp)
        {
            // Tells this piece, the new parent, through a virtual hook; the base hook does
            // nothing.
            NotifyChildAdded(gp);
        }
    }
    public float StackHeight()
    {
        return pieceDefinition ? pieceDefinition.stackHeight : 0f;
    }
    public Transform StackPositionTransform()
    {
        return stackedObjectSocket != null ? stackedObjectSocket : this.transform;
    }

    /// <summary>
    /// Whether 'this' can interact with 'other'
    /// </summary>
    public virtual bool CanInteractWith(GamePiece other)
    {
        // Only a rolling stone can report true, and only toward dirt or a plant.
        switch (mType)
        {
            case PieceType.Water:
                return false; // for now

            case PieceType.RollingStone:
                return other.mType == PieceType.Dirt || other.IsPlant();
            default:
                return false;
        }
    }

    /// <summary>
    /// Have 'this' do an interaction with 'other'
    /// </summary>
    public virtual void DoInteraction(GamePiece other)
    {
        switch (mType)
        {
            case PieceType.Water:
                {
                    GridCoordAxial loc = other.gridLocation;

                    // Water adds a water piece at the other piece's cell on this piece's grid.
                    var gp = myGrid.SpawnGamePiece(loc, BoardHandler.Instance().gameDef.mWaterPrefab, false, 0);
                    AudioManager.Instance().Event_WaterPlaced(gp);
                }
                break;

            case PieceType.RollingStone:
                {
                    AudioManager.Instance().Event_RollStone(this.transform.position);
                    // The stone moves itself onto the target cell over 0.3 seconds, and the
                    // board's rock callback runs when the move finishes.
                    BoardHandler.Instance().MoveStackedObject(this, other.gridLocation, .3f, BoardHandler.Instance().OnRockFinishedMove, true);

                }
                break;
        }
    }

    /// <summary>
    /// Returns whether this piece is a plant and a meta plant
    /// </summary>
    /// <returns></returns>
    public virtual bool IsMaturePlant()
    {
        return false;
    }

    /// <summary>
    /// Called by the grid at the end of a turn, if the grid has this piece in it. Not called for pieces being stacked (i.e., only called when the piece is at the board top-level)
    /// </summary>
    public virtual void TurnEnded(HexGrid ownerGrid)
    {
        // A rabbit hole removes itself at turn end and spawns a rabbit at its cell.
        if (mType == PieceType.RabbitHole)
        {
            ownerGrid.DestroyGridObject(this.gameObject, false);
            BoardHandler.Instance().SpawnARabbit(gridLocation);
        }
    }
    public virtual bool PrefabCheckIsValidDragTarget(GamePiece target) // allow individual prefabs to return false based on the specific target at the location of use
    {
        return true;
    }
    public virtual bool IsValidDragTargetFor(GamePieceDefinition pieceDef)
    {
        // A valid target must meet four conditions: it is active, has nothing stacked on it,
        // matches the definition's allowed types (a null or empty list allows all types), and
        // passes the dragged prefab's own check with this piece as the target.
        bool active = this.gameObject.activeInHierarchy;
        bool noStackedObject = StackedGamePiece() == null;
        bool validPlacementType = (pieceDef.inventoryPlacementPieceTypes == null || pieceDef.inventoryPlacementPieceTypes.Count == 0 || pieceDef.inventoryPlacementPieceTypes.Contains(this.mType));

        validPlacementType = validPlacementType && pieceDef.spawnPrefab.PrefabCheckIsValidDragTarget(this);
        
        return active && noStackedObject && validPlacementType;
    }

    public virtual void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        if (pieceDefinition && pieceDefinition.eventActions != null)
        {
            // The action list runs on the engine's coroutine host, not on this piece, so stopping
            // this piece's coroutines does not end it. TurnFinished still reaches TurnEnded right
            // after the list starts.
            ActionObjectEngine.Instance().StartCoroutine(ExecuteAOL(type, customEventName));
        }
        if (type == GameplayEventType.TurnFinished)
        {
            TurnEnded(ownerGrid);
        }
    }

    IEnumerator ExecuteAOL(GameplayEventType type, string customEventName)
    {
        // The count rises before the action list starts and falls once it finishes, or at once
        // when no coroutine comes back, so AnyGamePieceRunningActionObject stays true for the
        // list's whole run.
        IncrementActionCount();
        Coroutine co = ActionObjectEngine.Instance().ExecuteAOLForGameplayEvent(type, pieceDefinition.eventActions, this, customEventName);
        if (co != null)
        {
            yield return co;
        }
        DecrementActionCount();
    }

    public bool IsRunningActionObject()
    {
        // Unity's overloaded null check makes this false for a destroyed piece instead of reading
        // its counter.
        return this != null && this.gameObject != null && numActionObjectsRunning > 0;
    }

    public static bool AnyGamePieceRunningActionObject()
    {
        return globalNumActionsRunning > 0;
    }

    public virtual void NotifyChildAdded(GamePiece childPiece)
    {
    }
    public virtual void NotifyChildRemoved(GamePiece childPiece)
    {
    }

    public void DoDragRelease(GamePieceDefinition draggedPieceDef, int fromInventoryIndex)
    {
        // The dragged item spawns at this tile on the currently active grid, which need not be
        // myGrid.
        WorldInteraction.Instance().currentGrid.SpawnGamePiece(this.gridLocation, draggedPieceDef.spawnPrefab);

        byte gridIdx = BoardSerialization.Util.AxialCoordToGridIdx(gridLocation, BoardHandler.Instance().centerTileLocation);
        // The inventory slot is encoded as an offset past EVENT_INVENTORY_START; for example, slot
        // 2 gives EVENT_INVENTORY_START + 2.
        byte eventArg = (byte)(BoardSerialization.Util.EVENT_INVENTORY_START + (byte)fromInventoryIndex);

        BoardSerialization.EventDef eventDef = new BoardSerialization.EventDef(eventArg, gridIdx);
        // The drop is queued as a player action, together with the cell index measured from the
        // board centre.
        WorldInteraction.Instance().QueuePlayerDidAction(eventDef);
        SetHighlightState(HighlightState.Default);

        // once the user actually places an inventory item, stop showing them the hint.
        SaveGame.SetInt("needsInventoryHint", 0, true);
        BoardHandler.Instance().roundData.numInventoryItemsUsed++;



    }

    public GameObject GetDragHoverPreviewPrefab(GamePieceDefinition draggedPieceDef)
    {
        return null;
    }

    public void OnDestroy()
    {
        // Destruction releases at most one running action from the counters, unregisters the drop
        // target and returns any pooled highlight.
        if (numActionObjectsRunning > 0)
        {
            DecrementActionCount();
        }
        if (WorldInteraction.Instance())
        {
            WorldInteraction.Instance().RemoveDragDestination(this.transform);
        }
        if (myHighlightPiece)
        {
            RecycleHighlightPiece();
        }
    }

    protected void CheckOnBeam(GridCoordAxial loc)
    {
        // The first beam covering the cell triggers the fly-away event and marks the piece as
        // leaving; later beams are not checked.
        foreach (MonolithBeam b in myGrid.mBeams)
        {
            if (b.mCoveredTiles.Contains(loc))
            {
                EvergardenStats.UnlockAchievement("WingedArmadillo");
                OnGameplayEvent(GameplayEventType.FlyAway, myGrid);
                mGoingAway = true;
                return;
            }
        }
    }

    protected void CheckForAdjacentCreature()
    {
        if (mGoingAway)
        {
            return;
        }
        // One slot per hex neighbour, six in all, null where a cell is empty; the first griefer
        // not already leaving starts the collision.
        GamePiece[] adjacentPieces = new GamePiece[6];
        myGrid.GetAdjacentPieces(gridLocation, adjacentPieces);
        for (int i = 0; i < 6; i++)
        {
            if (adjacentPieces[i] != null && adjacentPieces[i].mType == PieceType.Griefer && !adjacentPieces[i].mGoingAway)
            {
                StartCoroutine(DoFriendCollide(adjacentPieces[i]));
                return;
            }
        }
    }

    protected IEnumerator DoFriendCollide(GamePiece other)
    {
        // Both pieces are marked before the first yield, which runs inside StartCoroutine, so
        // neither can be picked for another collision in the same pass.
        other.mGoingAway = true;
        mGoingAway = true;
        IncrementActionCount();
        if (Debug.isDebugBuild)
            Debug.Log("Friend collide. Me: " + gameObject.name + " other: " + other.gameObject.name);

        // The action count is held through this 0.6 second wait, so anything polling the counters
        // waits too.
        yield return new WaitForSeconds(.6f);

        EvergardenStats.UnlockAchievement("RemovePestFriendship");
        OnGameplayEvent(GameplayEventType.grieferCollide, myGrid);
        other.OnGameplayEvent(GameplayEventType.grieferCollide, myGrid);

        // Each piece turns to face the other over 0.5 seconds; the count drops as soon as the
        // tweens start, not when they finish.
        Vector3 toOther = (other.transform.position - transform.position).normalized;
        Quaternion myRot = Quaternion.LookRotation(toOther);
        Quaternion otherRot = Quaternion.LookRotation(-toOther);
        transform.DORotate(myRot.eulerAngles, .5f).SetEase(Ease.InOutQuad);
        other.transform.DORotate(otherRot.eulerAngles, .5f).SetEase(Ease.InOutQuad);

        DecrementActionCount();
    }
}

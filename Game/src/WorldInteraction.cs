using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BoardSerialization;

/// <summary>
/// The player's mouse input on the current grid: hover highlights, dragging a selectable board
/// piece onto a piece it can interact with, dropping dragged inventory items on the registered
/// drag destinations, touching pieces, and the queue of player actions the board records.
/// A component of the GameState prefab (one per game; GameLoader destroys it on a reset).
/// </summary>
public class WorldInteraction : MonoBehaviour
{
    class DragDestination
    {
        public DragDestinationHandler handler;
        public GameState activeIn;
    }

    public HexGrid currentGrid;
    public float dropPickRadius = 60f; // screen pixels around a destination that count as over it
    public event System.Action onPlayerAction = delegate { };

    public static int playerActionIndex;
    static WorldInteraction instance;

    public GamePiece HoveredGamePiece { get; private set; }

    Dictionary<Transform, DragDestination> destinations = new Dictionary<Transform, DragDestination>();
    List<EventDef> queuedActions = new List<EventDef>();
    bool processingActions;

    GamePiece pressedPiece;
    GamePiece draggedPiece;
    bool inventoryDragActive;
    List<DragDestinationHandler> targets = new List<DragDestinationHandler>(); // valid targets of the current drag
    DragDestinationHandler hoveredTarget;
    GameObject hoverPreview;
    GameObject hoverMarker;
    GameObject hoverMarkerPrefab;

    public static WorldInteraction Instance()
    {
        return instance;
    }

    // Input is blocked during cinematics, global action lists and player action processing.
    public static bool IsNonInteractiveMode
    {
        get { return CinematicMode.IsActive || ActionObjectEngine.globalAOLListsRunning > 0 || (instance && instance.processingActions); }
    }

    public static bool CanInteractWithArrows
    {
        get { return !IsNonInteractiveMode && !UI_InventoryDisplay.IsDraggingItem() && !(instance && instance.draggedPiece); }
    }

    public static void StaticReset()
    {
        playerActionIndex = 0;
        instance = null;
    }

    void Awake()
    {
        instance = this;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneLoaded;
        if (instance == this)
            instance = null;
    }

    // A loaded scene's grid (the world grid) is initialised and becomes the current grid.
    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        foreach (HexGrid grid in FindObjectsOfType<HexGrid>())
        {
            if (grid.gameObject.scene == scene)
            {
                grid.GridInitialize();
                SetCurrentGrid(grid);
            }
        }
    }

    public void SetCurrentGrid(HexGrid grid)
    {
        ClearInteraction();
        currentGrid = grid;
    }

    // Registering a key again replaces its entry.
    public void AddDragDestination(Transform key, DragDestinationHandler handler, GameState activeIn)
    {
        destinations[key] = new DragDestination { handler = handler, activeIn = activeIn };
    }

    public void RemoveDragDestination(Transform key)
    {
        destinations.Remove(key);
    }

    /// <summary>
    /// Actions run one after another: each raises playerActionIndex, is recorded and executed by
    /// the round (which dispatches PlayerActionExecuted), then onPlayerAction fires.
    /// </summary>
    public void QueuePlayerDidAction(EventDef eventDef)
    {
        queuedActions.Add(eventDef);
        if (!processingActions)
            StartCoroutine(ProcessActions());
    }

    IEnumerator ProcessActions()
    {
        processingActions = true;
        ClearInteraction();
        while (queuedActions.Count > 0)
        {
            EventDef action = queuedActions[0];
            queuedActions.RemoveAt(0);
            playerActionIndex++;
            BoardHandler board = BoardHandler.Instance();
            if (board)
                yield return StartCoroutine(board.DoPlayerAction(action));
            else if (currentGrid)
                yield return currentGrid.DispatchGameplayEvent(GameplayEventType.PlayerActionExecuted);
            onPlayerAction();
        }
        processingActions = false;
    }

    void Update()
    {
        GameState state = GardenGame.Instance().mGameState;
        bool active = state == GameState.Playing || state == GameState.Meta;
        UI_InventoryItemDisplay item = UI_InventoryDisplay.currentDraggedItem;
        if (item && active)
        {
            SetHovered(null);
            if (!inventoryDragActive)
                BeginDropTargets(item.itemDefinition);
            SetDragHover(DropTargetUnderPointer(), HighlightState.InventoryDragHover, item.itemDefinition);
            return;
        }
        if (inventoryDragActive)
            CancelInventoryDrag();
        if (!active || IsNonInteractiveMode)
        {
            ClearInteraction();
            return;
        }

        GamePiece piece = PieceUnderPointer();
        if (draggedPiece)
            SetDragHover(piece && targets.Contains(piece) ? piece : null, HighlightState.GameplayDragHover, draggedPiece.pieceDefinition);
        else
            SetHovered(piece);

        if (Input.GetMouseButtonDown(0))
        {
            pressedPiece = piece;
            if (piece && piece.CanBeSelected() && OnRoundBoard())
                StartPieceDrag(piece);
        }
        if (Input.GetMouseButtonUp(0))
            Release(piece);
    }

    bool OnRoundBoard()
    {
        BoardHandler board = BoardHandler.Instance();
        return board && board.grid == currentGrid && GardenGame.Instance().mGameState == GameState.Playing;
    }

    // The topmost piece of the current grid's cell under the mouse.
    GamePiece PieceUnderPointer()
    {
        Camera cam = Camera.main;
        if (!currentGrid || !cam)
            return null;
        Transform gridTransform = currentGrid.transform;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        Plane plane = new Plane(gridTransform.up, gridTransform.position);
        float enter;
        if (!plane.Raycast(ray, out enter))
            return null;
        Vector3 local = gridTransform.InverseTransformPoint(ray.GetPoint(enter));
        return currentGrid.GetGamePieceAt(GridUtilities.PositionToAxial(local, GridUtilities.GRID_RADIUS), true);
    }

    // Hover highlight, plus one marker from the piece's hover highlight prefab.
    void SetHovered(GamePiece piece)
    {
        if (piece == HoveredGamePiece)
            return;
        if (HoveredGamePiece && HoveredGamePiece.CurrentState == HighlightState.Hovering)
            HoveredGamePiece.SetHighlightState(HighlightState.Default);
        HoveredGamePiece = piece;
        GameObject prefab = null;
        if (piece && piece.CanBeHighlighted())
        {
            if (piece.CurrentState == HighlightState.Default)
                piece.SetHighlightState(HighlightState.Hovering);
            prefab = piece.GetHoverHighlightPrefab();
        }
        if (hoverMarker && prefab != hoverMarkerPrefab)
            Destroy(hoverMarker);
        if (prefab && !hoverMarker)
        {
            hoverMarker = Instantiate(prefab);
            hoverMarkerPrefab = prefab;
        }
        if (hoverMarker)
        {
            hoverMarker.SetActive(prefab != null);
            if (prefab)
            {
                Transform at = piece.StackPositionTransform();
                hoverMarker.transform.SetPositionAndRotation(at.position, at.rotation);
            }
        }
    }

    void StartPieceDrag(GamePiece piece)
    {
        SetHovered(null);
        draggedPiece = piece;
        piece.SetHighlightState(HighlightState.Selected);
        currentGrid.IterateGridGamePieces(HexGrid.PieceFilter.TOP, delegate (GamePiece other)
        {
            if (other != piece && piece.CanInteractWith(other))
                targets.Add(other);
        });
        foreach (DragDestinationHandler target in targets)
            target.SetHighlightState(HighlightState.ValidTarget);
    }

    // A drop on a valid target makes the dragged piece interact with it, recorded as a move; a
    // press and release on the same piece touches it.
    void Release(GamePiece piece)
    {
        GamePiece dragged = draggedPiece;
        bool valid = dragged && piece && targets.Contains(piece);
        GridCoordAxial from = dragged ? dragged.gridLocation : new GridCoordAxial();
        EndPieceDrag();
        if (valid)
        {
            GridCoordAxial centre = BoardHandler.Instance().centerTileLocation;
            dragged.DoInteraction(piece);
            QueuePlayerDidAction(new EventDef(Util.AxialCoordToGridIdx(from, centre), Util.AxialCoordToGridIdx(piece.gridLocation, centre)));
        }
        else if (piece && piece == pressedPiece)
        {
            Touch(piece);
        }
        pressedPiece = null;
    }

    void Touch(GamePiece piece)
    {
        GamePiece_Pickup pickup = piece as GamePiece_Pickup;
        if (pickup && OnRoundBoard())
            pickup.Collect();
        GamePiece_MetaPatternTable table = piece as GamePiece_MetaPatternTable;
        if (table)
            table.OnTouched();
    }

    void EndPieceDrag()
    {
        if (draggedPiece)
            draggedPiece.SetHighlightState(HighlightState.Default);
        draggedPiece = null;
        ClearTargets();
    }

    // Inventory drags use the destinations registered for the round board while one is current,
    // the others otherwise.
    void BeginDropTargets(GamePieceDefinition def)
    {
        inventoryDragActive = true;
        BoardHandler board = BoardHandler.Instance();
        GameState dragState = board && board.grid == currentGrid ? GameState.GameplayDrag_TileDropTargets : GameState.InventoryDrag;
        foreach (KeyValuePair<Transform, DragDestination> pair in destinations)
        {
            if (pair.Key && pair.Value.activeIn == dragState && pair.Value.handler.IsValidDragTargetFor(def))
                targets.Add(pair.Value.handler);
        }
        foreach (DragDestinationHandler target in targets)
            target.SetHighlightState(HighlightState.ValidTarget);
    }

    // The valid target in the cell under the mouse, else the one nearest the mouse on screen.
    DragDestinationHandler DropTargetUnderPointer()
    {
        GamePiece piece = PieceUnderPointer();
        if (piece && targets.Contains(piece))
            return piece;
        Camera cam = Camera.main;
        DragDestinationHandler best = null;
        float bestDistance = dropPickRadius;
        foreach (DragDestinationHandler target in targets)
        {
            Component c = target as Component;
            if (!c || !cam)
                continue;
            Vector3 screen = cam.WorldToScreenPoint(c.transform.position);
            float distance = Vector2.Distance(screen, Input.mousePosition);
            if (screen.z > 0f && distance < bestDistance)
            {
                best = target;
                bestDistance = distance;
            }
        }
        return best;
    }

    /// <summary>
    /// Ends the inventory drag of def and returns the valid destination under the mouse, or null.
    /// Drops onto the world are only taken while playing a round or in the meta world.
    /// </summary>
    public DragDestinationHandler EndInventoryDrag(GamePieceDefinition def)
    {
        GameState state = GardenGame.Instance().mGameState;
        DragDestinationHandler target = null;
        if (state == GameState.Playing || state == GameState.Meta)
        {
            if (!inventoryDragActive)
                BeginDropTargets(def);
            target = DropTargetUnderPointer();
        }
        CancelInventoryDrag();
        return target;
    }

    public void CancelInventoryDrag()
    {
        inventoryDragActive = false;
        ClearTargets();
    }

    void SetDragHover(DragDestinationHandler target, HighlightState hoverState, GamePieceDefinition def)
    {
        if (target == hoveredTarget)
            return;
        if (hoveredTarget as Component)
            hoveredTarget.SetHighlightState(HighlightState.ValidTarget);
        if (hoverPreview)
            Destroy(hoverPreview);
        hoveredTarget = target;
        if (target == null)
            return;
        target.SetHighlightState(hoverState);
        GameObject preview = def ? target.GetDragHoverPreviewPrefab(def) : null;
        Transform at = ((Component)target).transform;
        if (preview)
            hoverPreview = Instantiate(preview, at.position, at.rotation);
    }

    void ClearTargets()
    {
        foreach (DragDestinationHandler target in targets)
        {
            if (target as Component)
                target.SetHighlightState(HighlightState.Default);
        }
        targets.Clear();
        hoveredTarget = null;
        if (hoverPreview)
            Destroy(hoverPreview);
    }

    void ClearInteraction()
    {
        EndPieceDrag();
        inventoryDragActive = false;
        SetHovered(null);
        pressedPiece = null;
    }
}

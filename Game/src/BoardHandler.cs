using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BoardSerialization;

/// <summary>
/// Runs one board round, made by PointOfInterest_GameBoard.StartGame: builds the board grid from
/// the point of interest's pieces, keeps the round inventory and RoundData, records every player
/// action and turn in a GameRecord (SaveGame.currentGameRecord, resumed on the next start), ends
/// turns (growth, creatures, monoliths, patterns) and finishes the round into the game-over tally.
/// </summary>
public class BoardHandler : MonoBehaviour
{
    public delegate void FinishedMoveDelegate(GameObject movedObject);

    public HexGrid grid;
    public Inventory inventory;
    public RoundData roundData;
    public GameDefinition gameDef;
    public GridCoordAxial centerTileLocation; // origin of the record's cell indices
    public System.Action onGameExited;
    public System.Action onGameFinished;

    // Raised by HexGrid while monoliths merge.
    public int numMonolithActions;
    public int monolithsCombining;

    const string HIGH_SCORE_KEY = "highScore";
    const string ROUNDS_KEY = "numRoundsStarted";

    static BoardHandler instance;
    GardenGame game;
    BoardState committedState; // the state after the last finished action
    BoardState undoState; // the state before the last player move
    int undoPatternCells; // matched pattern cells before the last player move
    int movesRunning;
    int pendingPoints;
    int highScore;
    bool processingPatterns;
    bool finished;
    bool cleanedUp;
    bool stateDirty;
    bool scoreDirty;
    bool newHighShown;
    List<GridCoordAxial> matchedPatternCells = new List<GridCoordAxial>();
    List<KeyValuePair<GridCoordAxial, GameObject>> deadRoots = new List<KeyValuePair<GridCoordAxial, GameObject>>();

    public static BoardHandler Instance()
    {
        return instance;
    }

    /// <summary>
    /// One dirt cell (gameDef.mDirtPrefab) of a new board grid, placed like the POI's world grid,
    /// per POI piece. A new round adds the game definition's start pieces and begins with the
    /// powerup choice; a resumed round restores the record's current state and plays on.
    /// </summary>
    public void StartRoundWithPieceTemplates(PointOfInterest_GameBoard poi, GameRecord resumeRecord)
    {
        instance = this;
        if (Debug.isDebugBuild)
            gameObject.AddComponent<BoardStateSerializationDebug>(); // the record overlay of debug builds
        game = GardenGame.Instance();
        gameDef = poi.gameDefFile ? poi.gameDefFile : game.defaultGameDef;
        roundData = new RoundData();
        roundData.creature = poi.gameGuideCreature;
        inventory = gameObject.AddComponent<Inventory>();
        inventory.onInventoryItemAdded += delegate { stateDirty = true; };
        inventory.onInventoryItemRemoved += delegate { stateDirty = true; };

        Transform frame = poi.worldGrid ? poi.worldGrid.transform : poi.transform;
        grid = new GameObject("BoardGrid").AddComponent<HexGrid>();
        grid.transform.SetParent(transform);
        grid.transform.SetPositionAndRotation(frame.position, frame.rotation);
        grid.transform.localScale = frame.lossyScale;
        List<GridCoordAxial> cells = new List<GridCoordAxial>();
        Vector2 sum = Vector2.zero;
        foreach (GamePiece template in poi.gamePieces)
        {
            GridCoordAxial cell = grid.CalculateChildGridPos(template.transform);
            if (cells.Contains(cell))
                continue;
            cells.Add(cell);
            sum += new Vector2(cell.q, cell.r);
            Vector3 pos = grid.CalculateObjectWorldPosForGridPosition(cell);
            pos.y = template.transform.position.y;
            GamePiece dirt = Instantiate(gameDef.mDirtPrefab, pos, frame.rotation);
            dirt.transform.SetParent(grid.transform, true);
            dirt.gridLocation = cell;
        }
        centerTileLocation = new GridCoordAxial(Mathf.RoundToInt(sum.x / cells.Count), Mathf.RoundToInt(sum.y / cells.Count));
        grid.GridInitialize();
        WorldInteraction.Instance().SetCurrentGrid(grid);
        game.OnGameStateChange += OnGameStateChanged;
        highScore = SaveGame.GetInt(HIGH_SCORE_KEY, 0);
        CylelinAnalytics.InitCumulativeStats();

        if (resumeRecord != null)
        {
            roundData.gameRecord = resumeRecord;
            SaveGame.currentGameRecord = resumeRecord;
            Util.DeserializeBoardState(this, resumeRecord.m_CurrentState, true);
            committedState = resumeRecord.m_CurrentState;
            roundData.gameRecordCurrentIndex = resumeRecord.m_Events.Count - 1;
            game.SetGameState(GameState.Playing);
            UIManager.Instance().screen_playing.InitializePlayScreen();
            CylelinAnalytics.StartRound();
        }
        else
        {
            SaveGame.currentGameRecord = null; // a new round drops an unfinished one
            SaveGame.SetInt(ROUNDS_KEY, SaveGame.GetInt(ROUNDS_KEY, 0) + 1);
            roundData.turnsLeft = (ushort)gameDef.turnsPerGame;
            roundData.rabbitChance = gameDef.rabbitChanceStart;
            roundData.armadilloChance = gameDef.armadilloChanceStart;
            NextPattern();
            SpawnStartPieces();
            RecountScore();
            pendingPoints = 0;
            game.SetGameState(GameState.PregamePowerupSelect);
        }
        if (highScore > 0)
            UIManager.Instance().screen_playing.UpdateHighScore(highScore, false);
        roundData.pointDisplayDirty = true;
    }

    // Start pieces go stacked on distinct random free dirt cells; daily reward pieces too once
    // the daily challenge is done.
    void SpawnStartPieces()
    {
        List<GridCoordAxial> cells = FreeDirtCells();
        RandomizedDeck deck = new RandomizedDeck();
        for (int i = 0; i < cells.Count; i++)
            deck.AddItem(i, 1);
        SpawnStartPieces(gameDef.gameStartPieces, cells, deck);
        if (game.dailyChallengeComplete)
            SpawnStartPieces(gameDef.dailyRewardPieces, cells, deck);
    }

    void SpawnStartPieces(BoardStartPiece[] pieces, List<GridCoordAxial> cells, RandomizedDeck deck)
    {
        if (pieces == null)
            return;
        foreach (BoardStartPiece start in pieces)
        {
            for (int n = 0; n < start.spawnCount && !deck.IsEmpty(); n++)
            {
                GamePiece piece = grid.SpawnGamePiece(cells[deck.DrawRandomItem()], start.piecePrefab, true);
                if (start.specialSpawnAOL != null)
                    ActionObjectEngine.Instance().ExecuteAOL(start.specialSpawnAOL, piece);
            }
        }
    }

    // Root dirt cells with nothing on them.
    List<GridCoordAxial> FreeDirtCells()
    {
        List<GridCoordAxial> cells = new List<GridCoordAxial>();
        foreach (KeyValuePair<GridCoordAxial, GameObject> pair in grid.gridLookup)
        {
            GamePiece piece = pair.Value ? pair.Value.GetComponent<GamePiece>() : null;
            if (piece && piece.mType == PieceType.Dirt && !piece.StackedGamePiece())
                cells.Add(pair.Key);
        }
        return cells;
    }

    // Ends the powerup choice; the record starts here, so the chosen powerups are in it.
    public void PowerupsSelected()
    {
        game.SetGameState(GameState.Playing);
        roundData.gameRecord = Util.InitGameRecord(0, GameVersion.GetVersionString(), this);
        SaveGame.currentGameRecord = roundData.gameRecord;
        committedState = roundData.gameRecord.m_CurrentState;
        stateDirty = true;
        CylelinAnalytics.StartRound();
    }

    // The grow: queued as a player action, so it is recorded and runs DoEndTurn.
    public void EndTurn()
    {
        if (finished || game.mGameState != GameState.Playing)
        {
            UIManager.Instance().screen_playing.EndGrow();
            return;
        }
        WorldInteraction.Instance().QueuePlayerDidAction(new EventDef(Util.EVENT_GROW, Util.EVENT_GROW));
    }

    /// <summary>
    /// Records and executes one player action (run by WorldInteraction's action queue): a move,
    /// an inventory drop or pickup (already done on the board), or the grow, which ends the turn.
    /// Then PlayerActionExecuted, creature checks, patterns; the round ends when no turns are left.
    /// </summary>
    public IEnumerator DoPlayerAction(EventDef action)
    {
        bool grow = Util.EventIsGrow(action.mStartPosition);
        int beams = grid.mBeams.Count;
        undoState = grow ? null : committedState;
        undoPatternCells = matchedPatternCells.Count;
        roundData.gameRecordUndoIndex = grow ? -1 : roundData.gameRecord.m_Events.Count - 1;
        if (!grow)
            CylelinAnalytics.AddToCumulativeStat("MovesMade", 1);
        Record(action);
        yield return WaitForBoard();
        if (grow)
            yield return DoEndTurn();
        yield return grid.DispatchGameplayEvent(GameplayEventType.PlayerActionExecuted);
        yield return grid.DispatchGameplayEvent(GameplayEventType.CustomEventName, "CheckAdjacent");
        if (grid.mBeams.Count > beams)
            yield return grid.DispatchGameplayEvent(GameplayEventType.CustomEventName, "BeamCreated");
        yield return WaitForBoard();
        yield return CheckPatterns();
        SaveState();
        if (grow)
        {
            UIManager.Instance().screen_playing.EndGrow();
            if (roundData.turnsLeft == 0)
                FinishGarden();
        }
    }

    IEnumerator DoEndTurn()
    {
        foreach (GamePiece_Plant plant in Plants())
            plant.DoGrowth();
        yield return grid.DispatchGameplayEvent(GameplayEventType.TurnFinished);
        yield return WaitForBoard();
        yield return grid.StartCoroutine(grid.HandleMonoliths());
        yield return WaitForBoard();
        if (grid.monolithPackDirty)
            grid.PackMonolithAgeValues();
        SpawnCreatures();
        roundData.turnsTaken++;
        if (roundData.turnsLeft > 0)
            roundData.turnsLeft--;
        roundData.pointDisplayDirty = true;
        CylelinAnalytics.AddToCumulativeStat("TurnsTaken", 1);
    }

    IEnumerator WaitForBoard()
    {
        while (movesRunning > 0 || monolithsCombining > 0 || numMonolithActions > 0 || GamePiece.AnyGamePieceRunningActionObject())
            yield return null;
    }

    List<GamePiece_Plant> Plants()
    {
        List<GamePiece_Plant> plants = new List<GamePiece_Plant>();
        grid.IterateGridGamePieces(HexGrid.PieceFilter.EVERYTHING, delegate (GamePiece piece)
        {
            GamePiece_Plant plant = piece as GamePiece_Plant;
            if (plant && !plant.mGoingAway)
                plants.Add(plant);
        });
        return plants;
    }

    public bool HasAnyUngrownPlants()
    {
        foreach (GamePiece_Plant plant in Plants())
        {
            if (!plant.IsMaturePlant())
                return true;
        }
        return false;
    }

    /// <summary>
    /// From their start round (rounds played) on, a rabbit hole and an armadillo each appear on a
    /// free dirt cell with their chance; a spawn resets the chance, a miss raises it to its max.
    /// </summary>
    void SpawnCreatures()
    {
        int rounds = SaveGame.GetInt(ROUNDS_KEY, 0);
        GameDefinition d = gameDef;
        if (rounds >= d.rabbitStartRound)
            roundData.rabbitChance = RollCreature(d.mRabbitHolePrefab, roundData.rabbitChance, d.rabbitChanceIncrease, d.rabbitChanceMax, d.rabbitPostSpawnResetChance, null);
        if (rounds >= d.armadilloStartRound)
            roundData.armadilloChance = RollCreature(d.mArmadilloPrefab, roundData.armadilloChance, d.armadilloChanceIncrease, d.armadilloChanceMax, d.armadilloPostSpawnResetChance, "TotalArmadillos");
    }

    float RollCreature(GamePiece prefab, float chance, float increase, float max, float resetChance, string stat)
    {
        List<GridCoordAxial> cells = FreeDirtCells();
        if (prefab && cells.Count > 0 && Random.value < chance)
        {
            SpawnCreature(prefab, cells[Random.Range(0, cells.Count)], stat);
            return resetChance;
        }
        return Mathf.Min(chance + increase, max);
    }

    void SpawnCreature(GamePiece prefab, GridCoordAxial loc, string stat)
    {
        grid.SpawnGamePiece(loc, prefab, true);
        byte type = Util.FindPieceTypeIndexFromPieceDef(prefab.pieceDefinition);
        Record(new EventDef(Util.EVENT_CREATURE_SPAWN, Util.AxialCoordToGridIdx(loc, centerTileLocation)), new EventExtraParameters(type, 0));
        if (stat != null)
            CylelinAnalytics.AddToCumulativeStat(stat, 1);
    }

    // A rabbit hole turns into a rabbit.
    public void SpawnARabbit(GridCoordAxial loc)
    {
        SpawnCreature(gameDef.mRabbitPrefab, loc, "TotalRabbits");
    }

    public void AddBonusTurns(int count, Vector3 fxPosition)
    {
        roundData.turnsLeft = (ushort)(roundData.turnsLeft + count);
        roundData.pointDisplayDirty = true;
        Record(new EventDef(Util.EVENT_EXTRA_TURNS, (byte)count));
        TextMesh fx = game.scoreTextPrefab;
        if (fx)
        {
            TextMesh text = Instantiate(fx, fxPosition, Quaternion.identity);
            text.text = "+" + count;
            Destroy(text.gameObject, 2f);
        }
    }

    /// <summary>
    /// The current pattern found on the board (wild cards spend a use) moves on to the next
    /// pattern; meta patterns are checked after.
    /// </summary>
    IEnumerator CheckPatterns()
    {
        processingPatterns = true;
        PatternCollection collection = game.patterns;
        PatternInstance found;
        if (collection && collection.patterns.Length > 0 && PatternUtilities.FindAPatternMatch(grid,
            collection.patterns[roundData.currentPatternIndex % collection.patterns.Length], roundData.currentPatternType, matchedPatternCells, out found))
        {
            List<GameObject> highlights = new List<GameObject>();
            for (int i = 0; i < found.pieces.Count; i++)
            {
                GamePiece_WildCard wild = found.pieces[i] as GamePiece_WildCard;
                if (wild)
                    wild.Use();
                if (game.patternHighlightPrefab)
                    highlights.Add(Instantiate(game.patternHighlightPrefab, grid.CalculateObjectWorldPosForGridPosition(found.cells[i]), grid.transform.rotation));
            }
            matchedPatternCells.AddRange(found.cells);
            roundData.patternDifficulty++;
            CylelinAnalytics.AddToCumulativeStat("PatternsMade", 1);
            NextPattern();
            yield return new WaitForSeconds(1f);
            foreach (GameObject highlight in highlights)
                Destroy(highlight);
        }
        yield return MetaPatternManager.Instance().CheckPatterns();
        processingPatterns = false;
    }

    // Patterns come in collection order; each is asked for in a random plant type.
    void NextPattern()
    {
        PatternCollection collection = game.patterns;
        if (!collection || collection.patterns.Length == 0)
            return;
        roundData.currentPatternIndex = (byte)(roundData.patternDifficulty % collection.patterns.Length);
        GamePiece plant = gameDef.mPlantPrefabs[Random.Range(0, gameDef.mPlantPrefabs.Length)];
        roundData.currentPatternType = plant ? plant.mType : PieceType.Unspecified;
    }

    public bool ProcessingPatterns()
    {
        return processingPatterns;
    }

    public void RecordNonPlayerEvent(EventDef ev)
    {
        Record(ev);
    }

    void Record(EventDef ev)
    {
        if (roundData.gameRecord != null)
            roundData.gameRecordCurrentIndex = Util.RecordEvent(roundData.gameRecord, ev, this);
        stateDirty = true;
    }

    void Record(EventDef ev, EventExtraParameters parms)
    {
        if (roundData.gameRecord != null)
            roundData.gameRecordCurrentIndex = Util.RecordEventWithParms(roundData.gameRecord, ev, parms, this);
        stateDirty = true;
    }

    // Refreshes the record's current state, the base of the next undo.
    void SaveState()
    {
        stateDirty = false;
        if (roundData.gameRecord == null || finished)
            return;
        roundData.gameRecord.m_CurrentState = Util.SerializeBoardState(this, inventory);
        committedState = roundData.gameRecord.m_CurrentState;
        SaveGame.SetDirty();
    }

    public bool UndoAvailable()
    {
        return undoState != null && !finished;
    }

    // Back to the state before the last player move; one step.
    public void DoUndo()
    {
        if (!UndoAvailable() || WorldInteraction.IsNonInteractiveMode)
            return;
        UI_InventoryDisplay.ForceReleaseDraggedItem();
        Util.ExecuteUndo(roundData.gameRecord, roundData.gameRecordUndoIndex, this, undoState);
        committedState = undoState;
        undoState = null;
        matchedPatternCells.RemoveRange(undoPatternCells, matchedPatternCells.Count - undoPatternCells);
        roundData.gameRecordUndoIndex = -1;
        roundData.gameRecordCurrentIndex = roundData.gameRecord.m_Events.Count - 1;
        pendingPoints = 0;
        stateDirty = false;
        SaveGame.SetDirty();
        UIManager.Instance().screen_playing.UpdateGrowButtonVisibility();
    }

    public void MoveStackedObject(GamePiece piece, GridCoordAxial target, float duration, FinishedMoveDelegate onFinished, bool restackOnArrival)
    {
        StartCoroutine(MoveStacked(piece, target, duration, onFinished, restackOnArrival));
    }

    // Tweens the piece onto the top of the target cell (or onto the piece it is already stacked
    // on), optionally stacks it there on arrival, and sets its cell.
    IEnumerator MoveStacked(GamePiece piece, GridCoordAxial target, float duration, FinishedMoveDelegate onFinished, bool restack)
    {
        movesRunning++;
        GamePiece under = restack ? grid.GetGamePieceAt(target, true) : piece.transform.parent.GetComponentInParent<GamePiece>();
        Vector3 to = under.stackedObjectSocket ? under.stackedObjectSocket.position : under.transform.position + new Vector3(0f, under.StackHeight(), 0f);
        yield return StartCoroutine(EffectsUtilities.InterpolateObjectPos(piece.transform.position, to, piece.transform, duration, null));
        if (piece)
        {
            if (restack)
                grid.GetGamePieceAt(target, true).SetStackedGamePiece(piece.gameObject, true);
            piece.gridLocation = target;
            if (onFinished != null)
                onFinished(piece.gameObject);
        }
        movesRunning--;
    }

    // A rolling stone that lands on a plant crushes it and takes its place.
    public void OnRockFinishedMove(GameObject moved)
    {
        GamePiece under = moved.transform.parent.GetComponentInParent<GamePiece>();
        GamePiece ground = under && under.IsPlant() && under.transform.parent ? under.transform.parent.GetComponentInParent<GamePiece>() : null;
        if (ground)
        {
            moved.transform.SetParent(null);
            DestroyPlant(under);
            ground.SetStackedGamePiece(moved, true);
        }
    }

    // A plant (or pickup) eaten or crushed.
    public void DestroyPlant(GamePiece plant)
    {
        GameObject fx = game.fx_plantDestroyPrefab;
        if (fx)
            Destroy(Instantiate(fx, plant.transform.position, plant.transform.rotation), 2f);
        grid.DestroyGridObject(plant.gameObject);
    }

    // The score follows the board: it is recounted once the frame's changes are done (LateUpdate).
    public void NotifyPieceAdded(GamePiece piece, GridCoordAxial loc)
    {
        if (piece.myGrid != grid)
            return;
        scoreDirty = true;
        // A piece spawned in place of a cell's ground (an inventory drop, water) goes onto fresh
        // dirt instead: the board stays dirt with pieces stacked on it, which is what a BoardState
        // saves and restores.
        GameObject root;
        if (piece.mType != PieceType.Dirt && grid.gridLookup.TryGetValue(loc, out root) && root == piece.gameObject)
        {
            GamePiece dirt = Instantiate(gameDef.mDirtPrefab, piece.transform.position, piece.transform.rotation);
            grid.AddObjectToGrid(dirt.gameObject, loc);
            dirt.PostSpawnInit(grid);
            dirt.SetStackedGamePiece(piece.gameObject, true);
        }
        if (piece is GamePiece_Monolith)
            CylelinAnalytics.AddToCumulativeStat("TotalMonoliths", 1);
    }

    public void NotifyPieceRemoved(GamePiece piece)
    {
        if (piece.myGrid != grid)
            return;
        scoreDirty = true;
        GameObject root;
        if (grid.gridLookup.TryGetValue(piece.gridLocation, out root) && root == piece.gameObject)
            deadRoots.Add(new KeyValuePair<GridCoordAxial, GameObject>(piece.gridLocation, root));
    }

    /// <summary>
    /// The round's score is what the game-over tally counts: the game definition's plants and
    /// monolith on the board, each at its prefab's pointValue.
    /// </summary>
    int TallyScore()
    {
        List<GamePieceDefinition> defs = new List<GamePieceDefinition>();
        foreach (GamePiece plant in gameDef.mPlantPrefabs)
        {
            if (plant.pieceDefinition)
                defs.Add(plant.pieceDefinition);
        }
        if (gameDef.mMonolithPrefab)
            defs.Add(gameDef.mMonolithPrefab.pieceDefinition);
        int score = 0;
        foreach (GamePieceDefinition def in defs)
            score += GetItemCount(def) * def.spawnPrefab.pointValue;
        return score;
    }

    // The change to the board's tally shows as points gained or lost.
    void RecountScore()
    {
        scoreDirty = false;
        int points = TallyScore() - roundData.score;
        if (points != 0)
            AddPoints(points);
    }

    void AddPoints(int points)
    {
        roundData.score += points;
        pendingPoints += points;
        roundData.pointDisplayDirty = true;
        stateDirty = true;
    }

    public int GetItemCount(GamePieceDefinition def)
    {
        int count = 0;
        grid.IterateGridGamePieces(HexGrid.PieceFilter.EVERYTHING, delegate (GamePiece piece)
        {
            if (piece.pieceDefinition == def && !piece.mGoingAway)
                count++;
        });
        return count;
    }

    // The game-over tally's speed: counts 'points' up in 'seconds'.
    public static float CalcPointsTalliedPerSec(float points, float seconds)
    {
        return points / seconds;
    }

    void Update()
    {
        if (roundData.pointDisplayDirty)
            RefreshScoreDisplay();
        if (WorldInteraction.IsNonInteractiveMode)
            return;
        if (pendingPoints != 0)
        {
            UIManager.Instance().screen_playing.UpdatePointChange(pendingPoints);
            pendingPoints = 0;
        }
        if (stateDirty)
            SaveState();
    }

    // Destroyed root pieces leave the grid's lookup here, not while a dispatch may be walking it.
    void LateUpdate()
    {
        foreach (KeyValuePair<GridCoordAxial, GameObject> dead in deadRoots)
        {
            GameObject root;
            if (grid.gridLookup.TryGetValue(dead.Key, out root) && root == dead.Value)
                grid.gridLookup.Remove(dead.Key);
        }
        deadRoots.Clear();
        if (scoreDirty)
            RecountScore();
    }

    void RefreshScoreDisplay()
    {
        roundData.pointDisplayDirty = false;
        UIManager ui = UIManager.Instance();
        ui.screen_playing.UpdateScore(roundData.score);
        ui.screen_gamePlayModes.UpdateScore(roundData.score);
        if (ui.screen_playing.turnCounter)
            ui.screen_playing.turnCounter.text = roundData.turnsLeft.ToString();
        if (!newHighShown && highScore > 0 && roundData.score > highScore)
        {
            newHighShown = true;
            ui.screen_playing.UpdateHighScore(roundData.score, true);
        }
    }

    /// <summary>
    /// Ends the round (pause menu, or no turns left): the record is dropped so it is not resumed,
    /// the high score kept, the score submitted to the leaderboard, and the game-over tally shown;
    /// its OK button wraps up to the world.
    /// </summary>
    public void FinishGarden()
    {
        if (finished)
            return;
        finished = true;
        UI_InventoryDisplay.ForceReleaseDraggedItem();
        SaveGame.currentGameRecord = null;
        SaveGame.SetDirty();
        CylelinAnalytics.EndRound();
        RecountScore();
        int score = roundData.score;
        bool newHigh = score > highScore;
        if (newHigh)
            SaveGame.SetInt(HIGH_SCORE_KEY, score);
        game.SetGameState(GameState.GameOver);
        UIManager ui = UIManager.Instance();
        ui.screen_gamePlayModes.UpdateScore(score);
        ui.screen_gamePlayModes.UpdateHighScore(Mathf.Max(score, highScore), newHigh);
        StartCoroutine(Platform.Get().SubmitScore(score, delegate { Debug.Log("Score submitted: " + score); },
            delegate (int rank) { Debug.Log("Leaderboard rank: " + rank); }, Debug.Log));
        Button ok = ui.screen_GameOver.OkButton ? ui.screen_GameOver.OkButton.GetComponent<Button>() : null;
        if (ok)
            ok.onClick.AddListener(OnGameOverOk);
        if (onGameFinished != null)
            onGameFinished();
    }

    void OnGameOverOk()
    {
        UIManager ui = UIManager.Instance();
        ui.screen_GameOver.OkButton.GetComponent<Button>().onClick.RemoveListener(OnGameOverOk);
        game.SetGameState(GameState.GameOver_WrapUp);
        ui.screen_gamePlayModes.ShowPostGame();
        game.SetGameState(GameState.Meta);
    }

    // Leaving the round for the world (back button, wrap-up) tears it down.
    void OnGameStateChanged(GameState prevState, GameState state)
    {
        if (state == GameState.Meta)
            Cleanup();
    }

    /// <summary>
    /// Hands back to the world: onGameExited (the POI restores its pieces, the world grid and
    /// destroys this object). A round left unfinished stays in SaveGame.currentGameRecord.
    /// </summary>
    public void Cleanup()
    {
        if (cleanedUp)
            return;
        cleanedUp = true;
        UI_InventoryDisplay.ForceReleaseDraggedItem();
        game.OnGameStateChange -= OnGameStateChanged;
        instance = null;
        if (onGameExited != null)
            onGameExited();
        else
            Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
        if (game)
            game.OnGameStateChange -= OnGameStateChanged;
    }
}

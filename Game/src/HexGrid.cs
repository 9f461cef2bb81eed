using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HexGrid : MonoBehaviour {
    public GameObject[] editorPrefabs;
    public GameObject editorCurrentPrefab;
    public int editorPrefabIndex;
    [System.NonSerialized] public Vector3 editorSnapPos;
    public float heightIncrement = 0.25f;
    //We store a reference to all monoliths so that we can queue up FX effects for them.
    [System.NonSerialized] public List<MonolithBeam> mBeams = new List<MonolithBeam>();
    [System.NonSerialized] public List<GamePiece_Monolith> m_ActivatedMonoliths = new List<GamePiece_Monolith>();

    public delegate void GamePieceOperation(GamePiece gamePiece);
    public delegate void ListItemOperation(GameObject obj);
    public enum PieceFilter { TOP, EVERYTHING, BOTTOM }

    public PrefabOptimizationRuleset prefabHeightReplacementRules;
    private bool runningActionObjects;
    public Dictionary<GridCoordAxial, GameObject> gridLookup = new Dictionary<GridCoordAxial, GameObject>();
    public bool monolithPackDirty;
    private bool mCheckingLoops;
    
    //This adds an object to our grid's hash table. It handles no spawn logic or anything like that.
    public void AddObjectToGrid(GameObject obj, GridCoordAxial gridPos, bool setPositionInWorld = false)
    {
        obj.transform.SetParent(transform, true);
        gridLookup[gridPos] = obj;

        GamePiece piece = obj.GetComponent<GamePiece>();
        if (piece) piece.gridLocation = gridPos;
        if (setPositionInWorld) 
        {
            // piece is used here without a null check, so setPositionInWorld needs obj to have a
            // GamePiece.
            piece.transform.localPosition = GridUtilities.CubeToPosition(GridUtilities.ConvertAxialToCube(gridPos), GridUtilities.GRID_RADIUS);
            piece.transform.localRotation = Quaternion.identity;
        }
    }
    //Remove object from grid, very simple.
    public GameObject RemoveObjectAt(GridCoordAxial gridPos)
    {
        GameObject retVal;
        if (gridLookup.TryGetValue(gridPos, out retVal))
        {
            gridLookup.Remove(gridPos);
            return retVal;
        }
        return null;
    }
    public GameObject GetObjectAt(GridCoordAxial gridPos, bool getStackedObject = true)
    {
        GameObject retVal;
        if (gridLookup.TryGetValue(gridPos, out retVal))
        {
            if (getStackedObject)
                return GetTopMostObject(retVal);
            return retVal;
        }
        return null;
    }
    //We have several ways of stacking objects. For starters, we are a root game object, and are usually some kind of Grid Object. More importantly
    //the pieces can also be topped with objects other than GridObjects, but if they are other than a Grid piece then ideally they should NOT be grid
    //pieces and should be children of whatever grid piece they are part of. If that's not the case, this just assumes they are grid objects.
    public GameObject GetStackedObject(GameObject baseObj)
    {
        for (int i = 0; i < baseObj.transform.childCount; i++)
        {
            if (baseObj.transform.GetChild(i).CompareTag(GamePiece.TAG_STACKED))
                return baseObj.transform.GetChild(i).gameObject;
        }

        return null;
    }
    //This goes from child to child until stacked object is null.
    public GameObject GetTopMostObject(GameObject obj)
    {
        GameObject iter = obj;
        //Just like a GetLastMostChild
        while( iter)
        {
            GameObject stacked = GetStackedObject(iter);
            if (stacked)
                iter = stacked;
            else
                break;
        }
        return iter;
    }
    //Gets a game piece component, or null if there isn't one. Built on top of GetObjectAt.
    public GamePiece GetGamePieceAt(GridCoordAxial gridPos, bool getStacked = true)
    {
        GameObject obj = GetObjectAt(gridPos, getStacked);
        return obj ? obj.GetComponent<GamePiece>() : null;
    }
    //This method goes through all of our known objects and calls the function specified, typically to
    //change it's visibility or call some other function that applies to the whole collection.
    public void IterateGridObjects(bool includeStacked, bool topmostOnly, ListItemOperation func)
    {
        foreach (KeyValuePair<GridCoordAxial, GameObject> pair in gridLookup)
        {
            if (!topmostOnly || GetTopMostObject(pair.Value) == pair.Value)
            {
                func(pair.Value);
            }

            if (includeStacked)
            {
                //stacked is always factored from the TOP OBJECT, in case it's changed.
                GameObject iter = pair.Value;
                // Stacked objects are reached by following tagged children from the root, not
                // through gridLookup.
                do { iter = GetStackedObject(iter); if(iter) func(iter);  } while (iter != null);
            }
        }
    }
    //This function does pretty much the same thing as the previous one but only takes into account game pieces.
    //just convenience.
    public void IterateGridGamePieces(bool includeStacked, bool topmostOnly, GamePieceOperation func)
    {
        foreach (KeyValuePair<GridCoordAxial, GameObject> pair in gridLookup)
        {
            GamePiece piece = pair.Value != null ? pair.Value.GetComponent<GamePiece>() : null;
            if (piece)
            {
                // Only the root is passed when it has nothing stacked; stacked pieces are reached
                // by the includeStacked walk.
                if (!topmostOnly || GetTopMostObject(piece.gameObject) == pair.Value)
                    func(piece);
                
                //stacked is always factored from the TOP OBJECT, in case it's changed.
                if (includeStacked)
                {
                    GameObject iter = piece.gameObject;
                    do { iter = GetStackedObject(iter);
                        GamePiece stackedPiece = iter ? iter.GetComponent<GamePiece>() : null;
                        if (stackedPiece)
                            func(stackedPiece);
                    } while (iter != null);
                }
            }
        }
    }

    //This goes for it again but gives some nicer filter options.
    public void IterateGridGamePieces(PieceFilter filter, GamePieceOperation func)
    {
        foreach (KeyValuePair<GridCoordAxial, GameObject> pair in gridLookup)
        {
            GamePiece piece = pair.Value != null ? pair.Value.GetComponent<GamePiece>() : null;
            if (piece)
            {
                if (filter == PieceFilter.TOP)
                {
                    GameObject topmost = GetTopMostObject(piece.gameObject);
                    GamePiece topmostPiece = topmost != null ? topmost.GetComponent<GamePiece>() : null;
                    if (topmostPiece)
                        func(topmostPiece);
                }
                else if (filter == PieceFilter.BOTTOM)
                {
                    func(piece);
                }
                else
                {
                    GameObject iter = piece.gameObject;
                    func(piece);
                    do
                    {
                        iter = GetStackedObject(iter);
                        GamePiece stackedPiece = iter ? iter.GetComponent<GamePiece>() : null;
                        if (stackedPiece)
                            func(stackedPiece);
                    } while (iter != null);
                }
            }
        }
    }
    
    //Quite literally what it sounds like it does
    public Vector3 CalculateObjectWorldPosForGridPosition(GridCoordAxial gridPosition)
    {
        GridCoordCube gridCube = GridUtilities.ConvertAxialToCube(gridPosition);
        Vector3 pos = GridUtilities.CubeToPosition(gridCube, GridUtilities.GRID_RADIUS);
        Vector3 spawnPos = transform.TransformPoint(pos);
        GameObject obj = GetObjectAt(gridPosition, false);
        if (obj)
        {
            spawnPos.y = obj.transform.position.y;
        }

        return spawnPos;
    }
    //Literally, calculate the GamePiecres.
    public void GetAdjacentPieces(GridCoordAxial myLocation, GamePiece[] outPieces)
    {
        GridCoordAxial[] adjacentLocations = new GridCoordAxial[6];
        GridUtilities.GetAdjacentAxialLocations(myLocation, adjacentLocations);
        
        for (int i = 0; i < 6; i++)
        {
            outPieces[i] = GetGamePieceAt(adjacentLocations[i], true);
        }
    }
    //Same thing, but for GameObjects.
    public void GetAdjacentRootGameObjects(GridCoordAxial myLocation, GameObject[] outGameObjects)
    {
        GridCoordAxial[] adjacentLocations = new GridCoordAxial[6];
        GridUtilities.GetAdjacentAxialLocations(myLocation, adjacentLocations);
        
        for (int i = 0; i < 6; i++)
        {
            outGameObjects[i] = GetObjectAt(adjacentLocations[i], false);
        }
    }
    //self-explanatory.
    public bool HasObjectAt(GridCoordAxial pieceLocation)
    {
        return gridLookup.ContainsKey(pieceLocation);
    }
    //You get it.
    public void Clear()
    {
        gridLookup.Clear();
    }
    //if any objects in our grid have changed their locations, we can call this and they should be properly updated.
    public void SetAllChildGamePieceCoordinates()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Vector3 pos = transform.GetChild(i).localPosition;
            GamePiece[] allPieces = transform.GetChild(i).GetComponentsInChildren<GamePiece>();
            foreach (GamePiece piece in allPieces)
            {
                // Every GamePiece under one root child gets the root's cell, since they are
                // stacked on the same tile.
                GridCoordAxial rounded = GridUtilities.PositionToAxial(pos, GridUtilities.GRID_RADIUS);
                piece.gridLocation = rounded;
            }
        }
    }
    //This is called by the board handler, this creates all our cached info for the grid so we can iterate and interface with the grid in other ways.
    public void GridInitialize()
    {
        if (Debug.isDebugBuild)
            Debug.Log("Initializing Grid", gameObject);

        gridLookup.Clear();
        for(int i = 0;i < transform.childCount; i++)
        {
            GamePiece child = transform.GetChild(i).GetComponent<GamePiece>();
            if( child)
            {
                child.myGrid = this;
                // On a duplicate the first child keeps the cell and the later one is left out of
                // the lookup.
                if( gridLookup.ContainsKey(child.gridLocation) )
                {
                    //if the debugger says we have a duplicate object, then this only happens in editor script because
                    //we have to destroy objects in editor in a different way.
                    GameObject existingObj = gridLookup[child.gridLocation];
                    Debug.Log("Warning: Initializing grid, and there's already an object at this grid location: " + child.gridLocation, child.gameObject);
                    Debug.LogWarning("Existing piece at this location: " + existingObj.name, existingObj);
                }
                else
                {
                    gridLookup.Add(child.gridLocation, transform.GetChild(i).gameObject);
                }
            }
        }
        IterateGridGamePieces(PieceFilter.EVERYTHING, 
            delegate (GamePiece gamePiece) //Our action to perform on all these pieces is just to call PostSpawnInit. They're probably not spawning right now, but this points out that they've changed grids.
        {
            gamePiece.PostSpawnInit(this);
        });
    }


    private static Dictionary<GamePiece, bool> dispatchHelper = new Dictionary<GamePiece, bool>();

    public static void StaticReset()
    {
        dispatchHelper.Clear();
    }
    public Coroutine DispatchGameplayEvent(GameplayEventType type, string customEventName = null)
    {
        return StartCoroutine(DispatchGameplayEvent_Internal(type, customEventName));
    }
    IEnumerator DispatchGameplayEvent_Internal(GameplayEventType type, string customEventName)
    {
        // gridLookup is enumerated across yields, so adding or removing root entries while an
        // event is running breaks the enumeration.
        foreach (KeyValuePair<GridCoordAxial, GameObject> entry in gridLookup)
        {
            GamePiece gamePiece = entry.Value.GetComponent<GamePiece>();
            if (gamePiece)
            {
                gamePiece.OnGameplayEvent(type, this, customEventName);
                // Events are handled one piece at a time: the next piece is not told until this
                // piece's action object has finished.
                while (gamePiece.IsRunningActionObject())
                    yield return null;

                GamePiece stacked = gamePiece.StackedGamePiece();
                while (stacked != null)
                {
                    // dispatchHelper keeps one stacked piece from getting the same event twice
                    // during a single dispatch; it is static, so it is shared by every grid.
                    if (!dispatchHelper.ContainsKey(stacked))
                    {
                        dispatchHelper.Add(stacked, true);
                        stacked.OnGameplayEvent(type, this, customEventName);
                        while (stacked.IsRunningActionObject())
                            yield return null;
                    }
                    //we wrap this in another if in case stacked gets destroyed while we were waiting on its action to finish.
                    if (stacked != null) stacked = stacked.StackedGamePiece();
                }
            }
        }

        // Clearing is only reached when the dispatch runs to the end; a stopped coroutine leaves
        // entries behind until StaticReset.
        dispatchHelper.Clear();
    }
    //This will kill the gameobject too, does some house cleaning.
    public void DestroyGridObject(GameObject obj, bool preserveStackedObjects = false, float destroyDelay = 0)
    {
        GamePiece gamePiece = obj.GetComponent<GamePiece>();
        GameObject removedChild = null;
        if (preserveStackedObjects)
        {
            // Detached before Destroy so the stacked child is not destroyed with its parent, then
            // reattached under the destroyed object's former parent.
            removedChild = GetStackedObject(obj);
            if (removedChild)
            {
                removedChild.transform.parent = null;
            }
        }

        if (gamePiece && BoardHandler.Instance())
        {
            BoardHandler.Instance().NotifyPieceRemoved(gamePiece);
        }

        Transform parent = obj.transform.parent;
        GamePiece parentPiece = parent != null ? parent.GetComponent<GamePiece>() : null;
        // The Destroyed event is raised while the object is still in the hierarchy, so handlers
        // can still see its parent and stack.
        if (gamePiece)
            gamePiece.OnGameplayEvent(GameplayEventType.Destroyed, gamePiece.myGrid);
        // Unparenting right away means hierarchy lookups stop finding the object even when
        // destroyDelay postpones the actual destroy.
        obj.transform.SetParent(null);
        Destroy(obj, destroyDelay);

        if (removedChild)
        {
            removedChild.transform.parent = parent;
        }

        if (parentPiece && gamePiece)
        {
            parentPiece.NotifyChildRemoved(gamePiece);
        }
    }

    public GamePiece SpawnGamePiece(GridCoordAxial targetLocation, GamePiece prefab, bool createdAsStacked = false, int overridePointVal = 0)
    {
        GameObject currentRootObject = GetObjectAt(targetLocation, false);
        GamePiece currentRootGamePiece = currentRootObject ? currentRootObject.GetComponent<GamePiece>() : null;
        GamePiece topmostObject = currentRootObject != null ? GetTopMostObject(currentRootObject).GetComponent<GamePiece>() : null;
        // topmostObject means a piece stacked above the root; a lone root counts as having nothing
        // stacked, so it is not reparented or stacked onto.
        if (topmostObject == currentRootGamePiece)
        {
            topmostObject = null;
        }

        float height = transform.position.y;
        //Replace other pieces
        if (currentRootObject)
        {
            height = currentRootObject.transform.position.y;
            if (topmostObject && !createdAsStacked)
            {
                // Detaching the stacked piece before the root is destroyed keeps it alive, so it
                // can be restacked on the new piece below.
                topmostObject.gameObject.transform.parent = null;
            }

            if (!createdAsStacked)
            {
                // Only the root is destroyed when replacing; with createdAsStacked the existing
                // root stays and the new piece goes on top of the stack.
                Object.DestroyObject(currentRootObject);
            }
        }

        Vector3 pos = CalculateObjectWorldPosForGridPosition(targetLocation);
        // CalculateObjectWorldPosForGridPosition already copies the old root's height, but height
        // falls back to the grid's own y when the cell is empty.
        pos.y = height; //hack to preserve y position when swapping out objects

        GamePiece newPiece = Object.Instantiate(prefab.gameObject, pos, transform.rotation)
            .GetComponent<GamePiece>();
        newPiece.transform.parent = transform;
        newPiece.gridLocation = targetLocation;

        //this is for spawning new pieces on top of others (like pom flowers), otherwise we leave the original grid object alone and add to the top
        if (createdAsStacked)
        {
            // If nothing is stacked yet, the new piece goes directly onto the root; this needs a
            // root at targetLocation or StackObject gets a null base.
            GameObject toBeStackedOn = topmostObject ? topmostObject.gameObject : currentRootObject;
            StackObject(toBeStackedOn, newPiece.gameObject);
        }
        else
        {
            // Only non-stacked spawns enter gridLookup; stacked pieces are found through the
            // root's children, not the dictionary.
            AddObjectToGrid(newPiece.gameObject, targetLocation);
            if (topmostObject)
            {
                newPiece.SetStackedGamePiece(topmostObject.gameObject, false);
            }
        }

        // Zero means keep the prefab's pointValue, so a point override of exactly zero cannot be
        // requested.
        if (overridePointVal != 0)
        {
            newPiece.pointValue = overridePointVal;
        }

        newPiece.PostSpawnInit(this);
        newPiece.OnGameplayEvent(GameplayEventType.Spawned, this);
        if (BoardHandler.Instance())
            BoardHandler.Instance().NotifyPieceAdded(newPiece, targetLocation);
        return newPiece;
    }
    public void StackObject(GameObject baseObject, GameObject childObject)
    {
        GamePiece piece = baseObject.GetComponent<GamePiece>();
        if (piece)
            piece.SetStackedGamePiece(childObject, true);
        else
        {
            childObject.transform.parent = baseObject.transform;
            childObject.tag = GamePiece.TAG_STACKED;
        }
    }
    public void GetAllGamePiecesWithSpecialTag(string tag, List<GamePiece> outPieces)
    {
        IterateGridGamePieces(PieceFilter.EVERYTHING, delegate(GamePiece piece)
        {
            if (piece.specialTag == tag)
            {
                outPieces.Add(piece);
            }
        });
    }
    public IEnumerator HandleMonoliths()
    {
        // Order is oldest activation first, with creation age as a tie-break, so earlier activated
        // monoliths are checked first.
        m_ActivatedMonoliths.Sort(delegate (GamePiece_Monolith p1, GamePiece_Monolith p2)
        {
            int val = p1.mActivationAge.CompareTo(p2.mActivationAge);
            if (val == 0)
                val = p1.mCreationAge.CompareTo(p2.mCreationAge);
            return val;
        });
        
        bool processedList = false;
        // Each pass processes only the first unprocessed monolith and then restarts from index 0,
        // because CombineMonoliths removes entries from m_ActivatedMonoliths.
        while (!processedList)
        {
            int i = 0;
            processedList = true;
            //Our format iterates over a list that could be invalidated through processing, so we end our for loop and restart the whole thing.
            while (i < m_ActivatedMonoliths.Count)
            {
                GamePiece_Monolith mono = m_ActivatedMonoliths[i];
                if (mono.mProcessed)
                {
                    i++;
                    continue;
                }

                processedList = false;
                yield return StartCoroutine(MonolithLoopCheck(mono));
                mono.mProcessed = true;
                i = m_ActivatedMonoliths.Count;
                break;
            }
        }
    }
    //Recursively iterates monolith connection graph, returning all loops.
    List<GamePiece_Monolith> ProcessMonolith(GamePiece_Monolith current)
    {
        List<GamePiece_Monolith> allMonoliths = new List<GamePiece_Monolith>();
        foreach (GamePiece_Monolith piece in current.mConnected)
        {
            // Visited flags are reset for each neighbour, so every neighbour starts a new cycle
            // search from current.
            foreach (GamePiece_Monolith active in m_ActivatedMonoliths)
                active.visited = false;

            current.visited = true;
            current.mProcessed = true;
            List<GamePiece_Monolith> inLoop = new List<GamePiece_Monolith>();
            if (CheckCycle(piece, current, current, inLoop))
            {
                foreach (GamePiece_Monolith p in inLoop)
                {
                    if (!allMonoliths.Contains(p))
                    { 
                        allMonoliths.Add(p);
                        // Recursion only reaches monoliths not yet marked mProcessed; current is
                        // marked before its search, which stops it from looping back to itself.
                        if (!p.mProcessed)
                        {
                            List<GamePiece_Monolith> kidsToAdd = ProcessMonolith(p);
                            foreach (GamePiece_Monolith pChild in kidsToAdd)
                            {
                                if (!allMonoliths.Contains(pChild))
                                {
                                    allMonoliths.Add(pChild);
                                }
                            }
                        }
                    }
                }
            }
        }

        return allMonoliths;
    }
    //Updates our grid and then checks through our graph to see if we have any complete cycles, ones that may have been completed by our move.
    IEnumerator MonolithLoopCheck(GamePiece_Monolith parent)
    {
        mCheckingLoops = true;
        List<GamePiece_Monolith> toCombine = ProcessMonolith(parent);
        if (toCombine.Count > 0)
        {
            yield return StartCoroutine(CombineMonoliths(toCombine));
        }

        yield return null;
    }

    //Does a bunch of special garden game specific stuff involving merging monoliths. Bit messy, note to code cleaner up if it becomes an issue.
    IEnumerator CombineMonoliths(List<GamePiece_Monolith> toCombine)
    {
        BoardHandler.Instance().numMonolithActions++;
        BoardHandler.Instance().monolithsCombining++;
        yield return new WaitForSeconds(0.5f);
        //set to new level
        toCombine.Sort(delegate (GamePiece_Monolith p1, GamePiece_Monolith p2)
        {
            int val = p1.mActivationAge.CompareTo(p2.mActivationAge);
            if (val == 0)
                val = p1.mCreationAge.CompareTo(p2.mCreationAge);

            return val;
        });
        // The oldest activated monolith gives the cell where the combined monolith spawns, and its
        // prefab and level are used.
        GridCoordAxial gridCoord = toCombine[0].gridLocation;

        //Get Cells for highlight effect
        List<GridCoordAxial> covered = new List<GridCoordAxial>();
        foreach (MonolithBeam beam in mBeams)
        {
            if (toCombine.Contains(beam.mMonoA) && toCombine.Contains(beam.mMonoB))
            {
                foreach (GridCoordAxial coord in beam.mCoveredTiles)
                {
                    if (!covered.Contains(coord))
                        covered.Add(coord);
                }

                if (!covered.Contains(beam.mMonoA.gridLocation))
                    covered.Add(beam.mMonoA.gridLocation);
                if (!covered.Contains(beam.mMonoB.gridLocation))
                    covered.Add(beam.mMonoB.gridLocation);
            }
        }

        // Sorting by row and then column places cells in the same row next to each other, ready
        // for gap filling.
        covered.Sort(delegate (GridCoordAxial p1, GridCoordAxial p2)
        {
            int val = p1.r.CompareTo(p2.r);
            if (val == 0)
                val = p1.q.CompareTo(p2.q);

            return val;
        });

        //When in a horizontal one, if there's a piece missing in the middle we need to fill it in so it looks consistent.
        List<GridCoordAxial> toAdd = new List<GridCoordAxial>();
        for (int i = 0; i < covered.Count - 1; i++)
        {
            GridCoordAxial current = covered[i];
            GridCoordAxial next = covered[i + 1];
            if (current.r == next.r)
            {
                // Cells from q up to next.q - 1 are checked in the row. Example: q=2 and next.q=5
                // check 2, 3 and 4, and adding the missing ones fills the gap.
                int gapWidth = next.q - current.q;
                for (int j = 0; j < gapWidth; j++)
                {
                    GridCoordAxial filler = new GridCoordAxial(current.q + j, current.r);
                    if(!covered.Contains(filler))
                        toAdd.Add(filler);
                }
            }
        }
        
        covered.AddRange(toAdd);
        
        List<GameObject> highlights = new List<GameObject>();
        List<GamePiece_Plant> plants = new List<GamePiece_Plant>();
        foreach (GridCoordAxial coord in covered)
        {
            GamePiece coveredPiece = GetGamePieceAt(coord, false);
            if (coveredPiece)
            {
                GamePiece topPiece = GetTopMostObject(coveredPiece.gameObject).GetComponent<GamePiece>();
                if (topPiece != null && topPiece as GamePiece_Plant != null)
                {
                    plants.Add((GamePiece_Plant) topPiece);
                }
            }
            // A highlight is made for every covered cell that holds a root piece.
            if (!coveredPiece)
                continue;
            GameObject highlight = Instantiate(GardenGame.Instance().patternHighlightPrefab,
                    coveredPiece.transform.position, coveredPiece.transform.rotation);
            highlights.Add(highlight);
        }
        
        foreach (GamePiece_Plant plant in plants)
        {
            GamePiece nextPlantPrefab = plant.nextPlantLevelPrefab;
            GridCoordAxial loc = plant.gridLocation;
            // Each plant is replaced by its next level on top of the same root; plants without a
            // next-level plant prefab stay as they are.
            if (nextPlantPrefab != null && nextPlantPrefab as GamePiece_Plant != null)
            {
                DestroyGridObject(plant.gameObject);
                SpawnGamePiece(loc, nextPlantPrefab, true);
            }
        }
        
        yield return new WaitForSeconds(0.5f);
        
        foreach (GamePiece_Monolith combining in toCombine)
        {
            combining.OnGameplayEvent(GameplayEventType.CombineMonoliths, this);
        }
        int combinedMonolithValue = 0;
        GamePiece nextMono = toCombine[0].combinedPrefab.spawnPrefab;
        int level = toCombine[0].mLevel;
        // Merged monoliths are taken out of the active list and from every remaining monolith's
        // connections before the new one spawns.
        foreach (GamePiece_Monolith mono in toCombine)
        {
            combinedMonolithValue += mono.pointValue;
            m_ActivatedMonoliths.Remove(mono);

            foreach (GamePiece_Monolith parent in m_ActivatedMonoliths)
            {
                parent.mConnected.Remove(mono);
            }
        }

        //Strictly for Garden Game
        bool running = true;
        // Waits until the CombineMonoliths actions of the merged monoliths finish; destroyed ones
        // compare equal to null and are skipped.
        while (running)
        {
            running = false;
            foreach (GamePiece_Monolith mono in toCombine)
            {
                if (mono != null && mono.IsRunningActionObject())
                    running = true;
            }

            yield return null;
        }
        
        //Finally some points hackery to boost our score by half for combining monoliths. This isn't quite as kosher or robust as having an animating pointvalue indicator but time constraints.
        combinedMonolithValue += (int)(combinedMonolithValue * 0.5f);
        GamePiece piece = SpawnGamePiece(gridCoord, nextMono, true, combinedMonolithValue);
        GamePiece_Monolith newMono = piece.GetComponent<GamePiece_Monolith>();
        newMono.SetMonolithLevel(level + 1);
        // The new monolith and the remaining monoliths build their connections again after the
        // merge.
        CheckForMonolithConnections();

        foreach (GameObject highlight in highlights)
            Destroy(highlight);

        combinedMonolithValue = 0;
        mCheckingLoops = false;
        BoardHandler.Instance().numMonolithActions--;
        BoardHandler.Instance().monolithsCombining--;
    }
    public bool CheckCycle(GamePiece_Monolith current, GamePiece_Monolith parent, GamePiece_Monolith start, List<GamePiece_Monolith> inLoop)
    {
        bool retVal = false;
        current.visited = true;
        foreach (GamePiece_Monolith piece in current.mConnected)
        {
            // A cycle is closed when start is reached through a different node than the one just
            // left, so a single back-and-forth link does not count.
            if (piece != parent && piece == start)
            {
                if (!inLoop.Contains(piece))
                {
                    inLoop.Add(piece);
                }

                retVal = true;
            }
            else
            {
                // Only unvisited nodes are entered; a node's visited flag stays set after it
                // returns, so each search walks each monolith at most once.
                if (!piece.visited && piece != parent)
                {
                    if (CheckCycle(piece, current, start, inLoop))
                    {
                        if (!inLoop.Contains(current))
                        {
                            inLoop.Add(current);
                        }

                        retVal = true;
                    }
                }
            }
        }

        if (!retVal)
            Debug.Log("dead end at " + current.gridLocation);

        return retVal;
    }
    public void DebugBuildGrid()
    {
        gridLookup.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            GridCoordAxial calcLoc = CalculateChildGridPos(child);
            if (!gridLookup.ContainsKey(calcLoc))
            {
                gridLookup.Add(calcLoc, child.gameObject);
            }
            else
            {
                Debug.Log("Found potential duplicate object in grid: ", child.gameObject);
            }
        }
    }
    public GridCoordAxial CalculateChildGridPos(Transform child)
    {
        return GridUtilities.PositionToAxial(transform.InverseTransformPoint(child.position), GridUtilities.GRID_RADIUS);
    }

    public void CheckForMonolithConnections()
    {
        foreach (GamePiece_Monolith monolith in m_ActivatedMonoliths)
        {
            monolith.CheckForConnections();
        }
    }

    public void ClearStackedPieces()
    {
        IterateGridGamePieces(PieceFilter.BOTTOM, delegate(GamePiece piece)
        {
            // Only the piece directly above each root is destroyed; anything stacked on it goes
            // with it as a child.
            piece = piece.StackedGamePiece();
            if (piece)
                DestroyImmediate(piece.gameObject);
        });

        for (int i = 0; i < mBeams.Count; i++)
        {
            if (mBeams[i].mBeam)
            {
                DestroyImmediate(mBeams[i].mBeam);
            }
        }
        mBeams.Clear();
        m_ActivatedMonoliths.Clear();
    }
    private static List<GamePiece_Monolith> allMonolithHelper = new List<GamePiece_Monolith>(30);
    public void PackMonolithAgeValues()
    {
        monolithPackDirty = false;

        allMonolithHelper.Clear();
        IterateGridGamePieces(PieceFilter.TOP, delegate (GamePiece gamePiece)
        {
            GamePiece_Monolith monolith = gamePiece as GamePiece_Monolith;
            if (monolith)
            {
                allMonolithHelper.Add(monolith);
            }
        });

        allMonolithHelper.Sort(delegate (GamePiece_Monolith p1, GamePiece_Monolith p2)
        {
            return p1.mActivationAge.CompareTo(p2.mActivationAge);
        });

        // Activation ages are compressed into consecutive values, with ties sharing one value.
        // Example: 3,3,7,9 become 0,0,1,2.
        byte packIndex = 0;
        for (int i = 0; i < allMonolithHelper.Count; i++)
        {
            byte currentVal = allMonolithHelper[i].mActivationAge;
            allMonolithHelper[i].mActivationAge = packIndex;

            //Go through until it's equal again by incrementing i, not packIndex.
            while (i < allMonolithHelper.Count - 1 && allMonolithHelper[i + 1].mActivationAge == currentVal)
            {
                allMonolithHelper[i + 1].mActivationAge = packIndex;
                i++;
            }

            packIndex++;
        }

        allMonolithHelper.Sort(delegate (GamePiece_Monolith p1, GamePiece_Monolith p2)
        {
            return p1.mCreationAge.CompareTo(p2.mCreationAge);
        });

        // Creation ages become their rank, 0 to Count-1; they are bytes, so more than 256
        // monoliths would wrap around.
        for (int i = 0; i < allMonolithHelper.Count; i++)
        {
            allMonolithHelper[i].mCreationAge = (byte)i;
        }
    }
}

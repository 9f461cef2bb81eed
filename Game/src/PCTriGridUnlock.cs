using System;
using System.Collections;
using System.Collections.Generic;
using Evergarden.EMG.QA;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Inherits from our basic planter-collection unlocking goes.  It's not easily expandible for
/// non-tri grids, given that there are options for how to rotate it. If we have a variety 
/// of PCW unlocks that're trigrids I may make a specific one for that future use case, but that
/// would be more trouble than it's worth for just the one Daily Mosaic trigrid
/// </summary>
public class PCTriGridUnlock : PlanterCollectionUnlock
{
    public GameObject hint;
    public GameObject blanks;
    public GameObject previewRoot;
    public Transform GridCenter;
    public bool TestMode;
    public static PCTriGridUnlock instance;
    protected int seed = 0;
    public Dictionary<GridCoordTri, Transform> gridLookup = new Dictionary<GridCoordTri, Transform>();
    public List<PieceCount> pieceTypeCount = new List<PieceCount>();
    public float stepSize = 0.866f;
    public int gemCount = 6;
    public int blankCount = 3;
    protected List<GameObject> previewObjs = new List<GameObject>();
    protected List<GridCoordTri> highlight1 = new List<GridCoordTri>();
    protected List<GridCoordTri> highlight2 = new List<GridCoordTri>();
    protected List<GridCoordTri> highlight3 = new List<GridCoordTri>();
    protected List<GridCoordTri> patternOffsets;
    protected List<PieceType> patternTypes;
    [Tooltip("AOLExecutor to run *after* aolSequencePerPlanter finishes.")]
    public ActionObjectExecutor resetActionListExecutor;
    bool initalized = false;

    [Serializable]
    public struct PieceCount
    {
        public int count;
        public PieceType type;
        public GameObject hint;
    }

    public void Awake()
    {
        instance = this;
    }

    public override void Start()
    {
        //See comment in InitalizeChallenge on why we overwrite this
    }

    /// <summary>
    /// Returns -1 when reading the clock throws; callers treat -1 as "disable the challenge".
    /// Example: day 45 of 2024 gives 45 + 2024*366 = 740829.
    /// </summary>
    int GetCurrentDateSeed()
    {
        int seed = -1;
        try
        {
            seed = DateTime.Now.DayOfYear + (DateTime.Now.Year * 366);
        }       
        catch (Exception e)
        {
            Debug.Log("Erorr when getting time: " + e.Message);
        }
        return seed;
    }

    /// <summary>
    /// Polls the date every frame so a day rollover while playing regenerates the pattern, but only
    /// after initialization and once loading has finished, so a rollover never wipes state that is
    /// still loading.
    /// </summary>
    public void Update()
    {
        int newSeed = GetCurrentDateSeed();
        if (newSeed == -1)
        {
            Debug.Log("Getting date returned error, can't process challenge");
            gameObject.SetActive(false);
            return;
        }
        if(initalized)
        {
            if (seed != newSeed)
            {
                if (GameLoader.Instance().FinishedLoading())
                {
                    seed = newSeed;
                    Reset();
                }
            }
        }

    }

    /// <summary>
    /// Must run before Update can react to the date, because initalized stays false until the end
    /// of this method.
    /// </summary>
    public void InitalizeChallenge()
    {
        //We overwrote because we used to use the base startup stuff with my biggest problem being that for
        //mystic we were randomly solving our trigrid due to it starting in a solved position by pure luck. Furthermore if it the legacy state saving hadn't finished when a login pops it would randomly wipe our save-file because
        //it tried to randomize when it should have been loading

        int newSeed = GetCurrentDateSeed();
        if (newSeed == -1)
        {
            Debug.Log("Getting date returned error, can't process challenge");
            gameObject.SetActive(false);
            return;
        }

        // Seed starts as the last solved day rather than today, so when they differ the next
        // Update sees a change and calls Reset to build today's pattern.
        seed = SaveGame.GetInt("DailyMosaicLastUnlock", 0);

        GridInitialize();

        // The puzzle was already solved today, so it is marked complete without regenerating
        // anything.
        if (newSeed == seed)
        {
            GardenGame.Instance().dailyChallengeComplete = true;
        }

        initalized = true;
    }

    /// <summary>
    /// Regenerates the pattern and relocks everything. The pattern must exist before the relock so
    /// the planters get today's blank cells.
    /// </summary>
    public void Reset()
    {
        GeneratePattern();

        //We restore the target AOL (ex. grass popping up) AFTER the reset AOL (ex. bushes flashing to deloose)
        //due to inspector-config options we got a different result.
        if (resetActionListExecutor != null && targetAOLExecutor.IsUnlocked())
        {
            resetActionListExecutor.Execute();
            UIManager.Instance().SetPlayerMessage(LocalizationManager.GetTermTranslation("msg_dailyChallengeReset"), 5.0f, Color.white);
        }

        GardenGame.Instance().dailyChallengeComplete = false;
        targetAOLExecutor.Relock();

        for (int j = 0; j < planters.Length; j++)
        {
            planters[j].UncompleteChallenge();
        }
    }



    /// <summary>
    /// Returns the player's placed gems to the inventory before a new day's table is cleared,
    /// unless the challenge was completed.
    /// </summary>
    void GiveBackGems()
    {
        if (!GardenGame.Instance().dailyChallengeComplete)
        {
            foreach (GamePiece_Planter planter in planters)
            {
                for (int i = 0; i < planter.childSlots.Count; ++i)
                {
                    if (planter.childPieces[i] != null)
                    {
                        GamePiece gamePiece = planter.childPieces[i].GetComponent<GamePiece>();
                        if (gamePiece != null)
                        {
                            GardenGame.Instance().metaInventory.TryAddItem(gamePiece.pieceDefinition, Vector3.zero);
                        }
                        planter.childPieces[i].transform.SetParent(null);
                        Destroy(planter.childPieces[i].gameObject);
                        planter.childPieces[i] = null;

                    }

                    planter.desiredPieceTypes[i] = PieceType.Empty;
                }
                planter.SaveGemState();
            }
        }
    }

    /// <summary>
    /// With TestMode off, seeding from the date makes every player get the same pattern on the same
    /// day.
    /// </summary>
    public void GeneratePattern()
    {
        int lastGenerated = SaveGame.GetInt("DailyMosaicLastGenerated", 0);

        if (!TestMode)
        {
            UnityEngine.Random.InitState(seed);
        }

        // Gems and the table are only cleared the first time a seed is generated. Regenerating the
        // same seed again, for example after a reload, keeps the gems the player has already
        // placed.
        if (seed != lastGenerated)
        {
            GiveBackGems();
            ClearTable();
        }

        patternOffsets = new List<GridCoordTri>();
        patternTypes = new List<PieceType>();


        List<GridCoordTri> potentialSpots = new List<GridCoordTri>(gridLookup.Keys);
        // Offsets are stored relative to the first gem's spot, which gets offset (0,0,0).
        GridCoordTri rootspot = new GridCoordTri(0, 0, 0);


        List<GridCoordTri> usedSpots = new List<GridCoordTri>();
        foreach (PieceCount pieceCount in pieceTypeCount)
        {
            for (int i = 0; i < pieceCount.count; i++)
            {             
                // The loop below retries forever if every spot is used, so the total of piece
                // counts plus blankCount must not exceed the number of grid cells.
                int spot = UnityEngine.Random.Range(0, potentialSpots.Count); // i => index; p => this potential game spot
                GridCoordTri p = potentialSpots[spot];
                GridCoordTri offsets = new GridCoordTri(0, 0, 0);


                while (usedSpots.Contains(p))
                {
                    spot = UnityEngine.Random.Range(0, potentialSpots.Count); // i => index; p => this potential game spot
                    p = potentialSpots[spot];
                }
                usedSpots.Add(p);
                if (patternOffsets.Count == 0)
                {
                    rootspot = p;
                }
                else
                {
                    offsets = p - rootspot;
                }

                patternOffsets.Add(offsets);
                patternTypes.Add(pieceCount.type);

                //We determine the position based off the center, and the rotation based on where the piece is pointing to make it
                //less confusing when reading it
                Transform targetTransform = gridLookup[p];
                // The preview is a scaled-down copy at 0.3 of the grid's size, flattened onto the
                // preview root's plane.
                Vector3 position = (targetTransform.position - GridCenter.position) * .3f;
                position.y = 0;
                GameObject previewObj = Instantiate(pieceCount.hint, position + previewRoot.transform.position, targetTransform.rotation, previewRoot.transform);
                previewObjs.Add(previewObj);
            }

        }

        // Range(0, 3) is exclusive at the top, so the preview turns by 0, 60 or 120 degrees. This
        // draw also changes which blank cells are picked after it.
        int rotationSteps = UnityEngine.Random.Range(0, 3);
        Quaternion rotation = previewRoot.transform.localRotation;
        var euler = rotation.eulerAngles;

        euler.y = (rotationSteps * 60);
        rotation.eulerAngles = euler;
        previewRoot.transform.localRotation = rotation;

        // Blank cells are the only preview objects parented to real grid slots. The matching slot
        // is set to want Meta_Dirt.
        for (int i = 0; i < blankCount; i++)
        {

            int spot = UnityEngine.Random.Range(0, potentialSpots.Count); // i => index; p => this potential game spot
            GridCoordTri spotTrigrid = potentialSpots[spot];

            while (usedSpots.Contains(spotTrigrid))
            {
                spot = UnityEngine.Random.Range(0, potentialSpots.Count); // i => index; p => this potential game spot
                spotTrigrid = potentialSpots[spot];
            }
            Transform targetTransform = gridLookup[spotTrigrid];
            previewObjs.Add(Instantiate(blanks, targetTransform.position, targetTransform.rotation, targetTransform));
            usedSpots.Add(spotTrigrid);
            foreach (GamePiece_Planter planter in planters)
            {
                for (int j = 0; j < planter.childSlots.Count; ++j)
                {
                    if (targetTransform == planter.childSlots[j])
                    {
                        planter.desiredPieceTypes[j] = PieceType.Meta_Dirt;
                    }
                }
            }
        }
        // Recording the seed here is what lets the check at the start of this method skip clearing
        // when the same day is generated again.
        SaveGame.SetInt("DailyMosaicLastGenerated", seed);
    }

    /// <summary>
    /// Gives each planter slot a three-axis triangular coordinate by projecting its offset from the
    /// first slot onto the x axis and onto axes at ±30 degrees, in units of stepSize.
    /// </summary>
    public void GridInitialize()
    {
        //Our root grid coordinate. For easier debugging made it similar to what the game gave us for X_Z getting
        //all of its children and onbeing 0
        Vector3 rootCoordWorld = Vector3.zero;
        if (planters.Length > 0)
        {
            if (planters[0].childSlots.Count > 0)
            {
                rootCoordWorld = planters[0].childSlots[0].position;
            }
        }

        foreach (GamePiece_Planter planter in planters)
        {

            if (planter)
            {
                // flip is toggled for each slot but never read.
                bool flip = true;
                //Update off our base state
                planter.onGemStatusChanged += OnStatusChanged;

                foreach (Transform spot in planter.childSlots)
                {
                    Vector3 aAxis = Quaternion.Euler(0, 30, 0) * new Vector3(0, 0, 1);
                    Vector3 bAxis = Quaternion.Euler(0, -30, 0) * new Vector3(0, 0, 1);

                    Vector3 spotDir = spot.position - rootCoordWorld;

                    Vector3 aAxisStateLocation = Vector3.Project(spotDir, aAxis);
                    float aProjDistance = Vector3.Distance(Vector3.zero, aAxisStateLocation);
                    float dotProduct = Vector3.Dot(aAxis, spotDir);
                    // The a axis is negated when it points along the direction while the b axis is
                    // negated when it points away, so the two axes have opposite sign conventions.
                    if (dotProduct > 0)
                    {
                        aProjDistance = -aProjDistance;
                    }

                    Vector3 bAxisStateLocation = Vector3.Project(spotDir, bAxis);
                    float bProjDistance = Vector3.Distance(Vector3.zero, bAxisStateLocation);
                    dotProduct = Vector3.Dot(bAxis, spotDir);
                    if (dotProduct < 0)
                    {
                        bProjDistance = -bProjDistance;
                    }


                    float rawGridX = spot.position.x - rootCoordWorld.x;

                    GridCoordTri newGridCoord = new GridCoordTri(Mathf.RoundToInt(rawGridX / stepSize), 
                        Mathf.RoundToInt(bProjDistance / stepSize), 
                        Mathf.RoundToInt(aProjDistance / stepSize));

                    Transform occupant = null;
                    // When two slots round to the same coordinate only the first is kept, so the
                    // second can never be matched.
                    if(!gridLookup.TryGetValue(newGridCoord, out occupant))
                    {
                        gridLookup.Add(newGridCoord, spot);
                    }
                    else
                    {
                        Debug.LogError("Found duplicate item at grid coord when initializing triangle grid:" + newGridCoord.ToString(), occupant);

                    }
                    flip = !flip;
                }
            }
            else
            {
                Debug.LogError("PCTriGridUnlock has a null planter reference", gameObject);
            }
        }
    }

    void OnStatusChanged(GamePiece_Planter planter)
    {
        StartCoroutine(UpdatePlanterStatus());
    }

    /// <summary>
    /// Besides removing gems, this destroys every child of each slot, including blank markers that
    /// were parented there.
    /// </summary>
    public void ClearTable()
    {

        foreach (GamePiece_Planter planter in planters)
        {
            for (int i = 0; i < planter.childSlots.Count; ++i)
            {
                if (planter.childPieces[i] != null)
                {
                    planter.childPieces[i].transform.SetParent(null);
                    Destroy(planter.childPieces[i].gameObject);
                    planter.childPieces[i] = null;



                }

                planter.desiredPieceTypes[i] = PieceType.Empty;
                foreach(Transform t in planter.childSlots[i])
                {
                    Destroy(t.gameObject);
                }
            }
            planter.SaveGemState();
        }
        foreach (GameObject o in previewObjs)
        {
            Destroy(o);
        }
        previewObjs.Clear();
    }

    /// <summary>
    /// Waits to the end of the frame so that gems placed or removed this frame show up in the
    /// hierarchy count.
    /// </summary>
    IEnumerator UpdatePlanterStatus()
    {
        yield return new WaitForEndOfFrame();
        int placedGemCount = 0;
        foreach (GamePiece_Planter planter in planters)
        {
            foreach (Transform spot in planter.childSlots)
            {
                if (spot.GetComponentInChildren<GamePiece>() != null)
                {
                    placedGemCount++;
                }
            }
        }

        // Only too many gems ends the check early. With fewer gems the match still fails, because
        // every offset must hold a gem.
        if (patternOffsets == null || placedGemCount > patternOffsets.Count)
        {
            //No need to check for matches unless we're sure this pattern has the right number of gems
            yield break;
        }
        foreach (GridCoordTri coord in gridLookup.Keys)
        {
            if (CheckForPatternMatch(coord))
            {
                if (UI_InventoryDisplay.IsDraggingItem())
                {
                    UI_InventoryDisplay.ForceReleaseDraggedItem();
                }
                if (TestMode)
                {
                    ClearTable();
                    GeneratePattern();
                    yield break;
                }
                for (int i = 0; i < planters.Length; i++)
                {
                    planters[i].SetChallengeCompleted();
                }

                if (aolSequencePerPlanter.Length > 0)
                {
                    foreach (GamePiece_Planter planter in planters)
                    {
                        for (int i = 0; i < aolSequencePerPlanter.Length; ++i)
                        {
                            // Run AOL.
                            if (aolSequencePerPlanter[i].actionList != null)
                            {
                                if (aolSequencePerPlanter[i].runAsyncronously)
                                {
                                    ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
                                }
                                else
                                {
                                    yield return ActionObjectEngine.Instance().ExecuteAOL(aolSequencePerPlanter[i].actionList, planter, aolSequencePerPlanter[i].optionalParameters);
                                }
                            }
                        }
                    }
                }

                if (targetAOLExecutor)
                {
                    targetAOLExecutor.Execute();
                }
                UnlockedDaily();
                yield break;
            }
        }
    }


    void UnlockedDaily()
    {
        CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UP, "DailyMosaic");
        EvergardenStats.UpdateStat("DailyMosaics", 1);
        SaveGame.SetInt("DailyMosaicLastUnlock", seed);
        GardenGame.Instance().dailyChallengeComplete = true;
    }

    bool CheckForPatternMatch(GridCoordTri startlocation)
    {
        // Rotations 0 to 2 cycle the three coordinates. Rotations 3 to 5 use the same cycles
        // negated, which gives the other three of the six orientations.
        for (int rotation = 0; rotation < 6; rotation++)
        {
            bool matches = true;
            // offGrid is set when an offset lands off the grid, but it is never read.
            bool offGrid = false; //If, while checking for a match we find an emptysport on every match
            for (int i = 0; i < patternOffsets.Count; i++)
            {
                GridCoordTri offset = RotateTriCoord(patternOffsets[i], rotation);
                GridCoordTri final;
                if (rotation < 3)
                {
                    final = startlocation + offset;
                }
                else
                {
                    final = startlocation - offset;
                }
                if (gridLookup.ContainsKey(final))
                {

                    Transform heldLocation;
                    heldLocation = gridLookup[final];
                    GamePiece gem = heldLocation.GetComponentInChildren<GamePiece>();
                    if (gem && (gem.mType == patternTypes[i]))
                    {
                        matches &= true;
                    }
                    else
                    {
                        matches = false;
                    }
                }
                else
                {
                    matches = false;
                    offGrid = true;
                }

            }

            if (matches)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// One step of rotationOffset moves x to z, y to x and z to y. Example: (1,2,3) rotated once
    /// becomes (2,3,1).
    /// </summary>
    GridCoordTri RotateTriCoord(GridCoordTri original, int rotationOffset)
    {
        GridCoordTri returnvalue = new GridCoordTri(original.x, original.y, original.z);
        if (rotationOffset >= 0)
        {
            for (int i = 0; i < rotationOffset; i++)
            {
                int a = returnvalue.x;
                int b = returnvalue.y;
                int c = returnvalue.z;
                returnvalue.x = b;
                returnvalue.y = c;
                returnvalue.z = a;
            }
        }
        else
        {
            Debug.LogError("Can't do negative rotations");
        }
        return returnvalue;
    }

    private void OnDestroy()
    {
        instance = null;
    }
}

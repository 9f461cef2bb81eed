using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A monolith links by beam to the nearest monolith of its level in each of the six directions;
/// a closed loop of links merges (HexGrid.HandleMonoliths) into combinedPrefab, the next level.
/// </summary>
public class GamePiece_Monolith : GamePiece
{
    public GamePieceDefinition combinedPrefab; // null at the last level
    public int mLevel = 1;

    // Sort keys for merging, kept small by HexGrid.PackMonolithAgeValues.
    [System.NonSerialized] public byte mActivationAge;
    [System.NonSerialized] public byte mCreationAge;
    // Flags of the loop search.
    [System.NonSerialized] public bool mProcessed;
    [System.NonSerialized] public bool visited;
    [System.NonSerialized] public List<GamePiece_Monolith> mConnected = new List<GamePiece_Monolith>();

    /// <summary>
    /// Registers in the grid's active monoliths (also when respawned by a load or undo, which
    /// empties that list) with the newest ages, and relinks every monolith.
    /// </summary>
    public override void PostSpawnInit(HexGrid inGrid)
    {
        base.PostSpawnInit(inGrid);
        if (myGrid.m_ActivatedMonoliths.Contains(this))
            return;
        int age = 0;
        foreach (GamePiece_Monolith m in myGrid.m_ActivatedMonoliths)
            age = Mathf.Max(age, Mathf.Max(m.mActivationAge, m.mCreationAge) + 1);
        mActivationAge = mCreationAge = (byte)Mathf.Min(age, 255);
        myGrid.m_ActivatedMonoliths.Add(this);
        myGrid.monolithPackDirty = true;
        myGrid.CheckForMonolithConnections();
    }

    public void SetMonolithLevel(int level)
    {
        mLevel = level;
        if (level == 2 || level == 3)
            CylelinAnalytics.AddToCumulativeStat("L" + level + "MonolithsCreated", 1);
    }

    /// <summary>
    /// Rebuilds this monolith's links and beams. Cells between two linked monoliths are covered by
    /// their beam; a monolith of another level ends the line.
    /// </summary>
    public void CheckForConnections()
    {
        HexGrid grid = myGrid;
        for (int i = grid.mBeams.Count - 1; i >= 0; i--)
        {
            MonolithBeam b = grid.mBeams[i];
            if (b.mMonoA == this || b.mMonoB == this)
            {
                if (b.mBeam)
                    Destroy(b.mBeam);
                grid.mBeams.RemoveAt(i);
            }
        }
        foreach (GamePiece_Monolith m in mConnected)
            m.mConnected.Remove(this);
        mConnected.Clear();
        if (mGoingAway || !combinedPrefab || !grid.m_ActivatedMonoliths.Contains(this))
            return;

        for (int dir = 0; dir < 6; dir++)
        {
            List<GridCoordAxial> covered = new List<GridCoordAxial>();
            GridCoordCube cube = GridUtilities.ConvertAxialToCube(gridLocation);
            while (true)
            {
                cube = GridUtilities.CubeNeighbor(cube, dir);
                GridCoordAxial loc = GridUtilities.ConvertCubeToAxial(cube);
                if (!grid.HasObjectAt(loc))
                    break;
                GamePiece_Monolith other = MonolithAt(grid, loc);
                if (other)
                {
                    if (other.mLevel == mLevel && other.combinedPrefab && !mConnected.Contains(other) && grid.m_ActivatedMonoliths.Contains(other))
                        Connect(other, covered);
                    break;
                }
                covered.Add(loc);
            }
        }
    }

    void Connect(GamePiece_Monolith other, List<GridCoordAxial> covered)
    {
        mConnected.Add(other);
        if (!other.mConnected.Contains(this))
            other.mConnected.Add(this);
        MonolithBeam beam = new MonolithBeam();
        beam.mMonoA = this;
        beam.mMonoB = other;
        beam.mCoveredTiles = covered;
        LineRenderer prefab = GardenGame.Instance().bonusLineRendererFXPrefab;
        if (prefab)
        {
            LineRenderer line = Instantiate(prefab);
            line.positionCount = 2;
            line.SetPosition(0, transform.position);
            line.SetPosition(1, other.transform.position);
            beam.mBeam = line.gameObject;
        }
        myGrid.mBeams.Add(beam);
    }

    static GamePiece_Monolith MonolithAt(HexGrid grid, GridCoordAxial loc)
    {
        for (GamePiece p = grid.GetGamePieceAt(loc, false); p; p = p.StackedGamePiece())
        {
            GamePiece_Monolith m = p as GamePiece_Monolith;
            if (m && !m.mGoingAway)
                return m;
        }
        return null;
    }

    public override void TurnEnded(HexGrid ownerGrid)
    {
        base.TurnEnded(ownerGrid);
        mProcessed = false;
    }

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);
        if (type == GameplayEventType.Destroyed)
        {
            // Leaves the active list and drops its links and beams.
            mGoingAway = true;
            myGrid.m_ActivatedMonoliths.Remove(this);
            myGrid.monolithPackDirty = true;
            CheckForConnections();
        }
        else if (type == GameplayEventType.CombineMonoliths)
        {
            StartCoroutine(LeaveAfterCombine());
        }
    }

    // A merged monolith leaves the board once its CombineMonoliths actions are done, so the merged
    // one can take its place.
    IEnumerator LeaveAfterCombine()
    {
        while (IsRunningActionObject())
            yield return null;
        if (!mGoingAway)
            myGrid.DestroyGridObject(gameObject);
    }

    public override BoardSerialization.PlacedPieceInfo SerializePieceInfo()
    {
        BoardSerialization.PlacedPieceInfo info = new BoardSerialization.PlacedPieceInfo();
        info.m_State1 = (uint)(mActivationAge | mCreationAge << 8 | mLevel << 16);
        return info;
    }

    public override void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo)
    {
        mActivationAge = (byte)pieceInfo.m_State1;
        mCreationAge = (byte)(pieceInfo.m_State1 >> 8);
        mLevel = (int)(pieceInfo.m_State1 >> 16);
    }
}

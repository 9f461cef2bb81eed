using UnityEngine;

/// <summary>
/// A plant; each growth step replaces it with the next level's prefab in the same cell.
/// </summary>
public class GamePiece_Plant : GamePiece
{
    public GamePiece nextPlantLevelPrefab; // null at the last level

    public override bool IsMaturePlant()
    {
        return nextPlantLevelPrefab == null;
    }

    public void DoGrowth()
    {
        if (IsMaturePlant() || mGoingAway)
            return;
        HexGrid grid = myGrid;
        GridCoordAxial loc = gridLocation;
        bool stacked = CompareTag(TAG_STACKED);
        mGoingAway = true;
        GameObject fx = GardenGame.Instance().fx_plantGrowthPrefab;
        if (fx)
            Destroy(Instantiate(fx, transform.position, transform.rotation), 2f);
        grid.DestroyGridObject(gameObject);
        grid.SpawnGamePiece(loc, nextPlantLevelPrefab, stacked);
    }
}

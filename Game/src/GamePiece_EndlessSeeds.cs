/*
 * Makes the plant on its cell grow after every player action, and reports an analytics unlock when
 * spawned. On spawn it slots itself into the stack directly above the nearest dirt ancestor. A
 * drop is refused on any stack that already holds one of these.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePiece_EndlessSeeds : GamePiece
{
    public GameObject fxPrefab;
    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);
        if (type == GameplayEventType.Spawned)
        {
            CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.PU, "EndlessSeedUsed");
        }
        // The top piece of this cell is read again after each action, so growth always applies to
        // whatever plant is there at that moment.
        if (type == GameplayEventType.PlayerActionExecuted)
        {
            // Reads the top piece at this cell; a plant there grows after every player action.
            GamePiece piece = ownerGrid.GetGamePieceAt(this.gridLocation);
            if (piece.IsPlant())
            {
                GamePiece_Plant plant = (GamePiece_Plant)piece;
                plant.DoGrowth();
            }
        }
    }

    public override bool PrefabCheckIsValidDragTarget(GamePiece target)
    {
        bool valid = base.PrefabCheckIsValidDragTarget(target);
        // Walks from the target up through its GamePiece parents; if any of them has endless
        // seeds, the drop is rejected.
        for (GamePiece it = target; it != null; it = it.transform.parent.GetComponent<GamePiece>())
        {
            var seedsOnTarget = it.GetComponent<GamePiece_EndlessSeeds>();
            if (seedsOnTarget != null)
            {
                valid = false;
            }
        }
        return valid;
    }

    public override void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo)
    {
        Instantiate(fxPrefab, this.transform);
    }

    public override void PostSpawnInit(HexGrid inGrid)
    {
        base.PostSpawnInit(inGrid);
        GamePiece searchup = this;

        GamePiece parent = null;

        bool foundParent = false;
        // Stops at the first Dirt ancestor or at a parent without a GamePiece. For seeds under a
        // plant under dirt, it passes the plant and stops at the dirt; with no dirt above, parent
        // ends null and nothing is moved.
        do
        {
            parent = searchup.transform.parent != null ? searchup.transform.parent.GetComponent<GamePiece>() : null;
            if (parent != null && parent.mType == PieceType.Dirt)
            {
                foundParent = true;
            }
            if (parent == null)
            {
                foundParent = true;
            }
            searchup = parent != null ? parent : searchup;
        }
        while (foundParent == false);

        // Reparents all of the dirt's children under the seeds, then puts the seeds under the
        // dirt, so the seeds sit between the dirt and whatever was stacked on it.
        if (parent != null)
        {
            List<GamePiece> graftedChildren = new List<GamePiece>();
            this.transform.parent = null; // we might steal our own first child!
            // Every child moves, always taken from index 0 as the count shrinks; a child without a
            // GamePiece throws.
            while (parent.transform.childCount > 0)
            {
                GamePiece child = parent.transform.GetChild(0).GetComponent<GamePiece>();
                child.transform.SetParent(this.transform);
            }
            this.transform.SetParent(parent.transform);
            this.tag = GamePiece.TAG_STACKED;
        }
    }
}

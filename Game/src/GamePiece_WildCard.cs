/*
 * A piece with limited uses, shown by up to three lit child objects, that attaches itself to a
 * Monolith it interacts with and removes itself after its last use. The use count is stored in the
 * serialized state field so it survives save and load, and every change to it refreshes the
 * lights.
 */
using System.Collections;
using UnityEngine;

public class GamePiece_WildCard : GamePiece
{
    Transform model;
    public int mUses = 3;
    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName = null)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);

        // On spawn it reports an unlock analytics event and syncs the lights with the starting
        // count.
        if (type == GameplayEventType.Spawned)
        {
            CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.PU, "WildCardUsed");
            UpdateLightsFromUses();
        }
    }

    public override BoardSerialization.PlacedPieceInfo SerializePieceInfo()
    {
        BoardSerialization.PlacedPieceInfo info = new BoardSerialization.PlacedPieceInfo
        {
            m_State1 = (uint)mUses
        };

        return info;
    }

    public override void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo)
    {
        mUses = (int)pieceInfo.m_State1;
        UpdateLightsFromUses();
    }

    /// <summary>
    /// Child i of the first child is active while mUses is greater than i; with mUses 2, children 0
    /// and 1 are lit and child 2 is off.
    /// </summary>
    void UpdateLightsFromUses()
    {
        model = gameObject.transform.GetChild(0);
        for (int i = 0; i < 3; i++)
        {
            model.GetChild(i).gameObject.SetActive(mUses > i);
        }
    }

    public override bool CanBeSelected()
    {
        return true;
    }

    public override bool CanInteractWith(GamePiece other)
    {
        if (other.mType == PieceType.Monolith)
        {
            return true;
        }
        return false;
    }

    public override void DoInteraction(GamePiece other)
    {
        // Moves to the other piece's cell but at the other piece's height, then parents itself so
        // it follows that piece, and takes over its grid location.
        Vector3 newPos = myGrid.CalculateObjectWorldPosForGridPosition(other.gridLocation);
        newPos.y = other.transform.position.y;
        transform.position = newPos;
        transform.parent = other.transform;
        gridLocation = other.gridLocation;
    }

    public void Use()
    {
        mUses--;
        UpdateLightsFromUses();
        // Destruction starts only when the count reaches exactly zero.
        if (mUses == 0)
        {
            StartCoroutine(DelayDestroy());
        }
    }

    public bool CanBeUsed()
    {
        return mUses > 0;
    }

    /// <summary>
    /// Marks the piece as going away at once, then waits until pattern processing and all running
    /// action objects have finished, with short pauses before and after, before destroying it.
    /// </summary>
    IEnumerator DelayDestroy()
    {
        mGoingAway = true;
        yield return new WaitForSeconds(0.1f);
        while (BoardHandler.Instance().ProcessingPatterns() || AnyGamePieceRunningActionObject())
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);

        Destroy(gameObject);
    }


}

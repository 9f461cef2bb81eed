using UnityEngine;

/// <summary>
/// An item lying on the board. Touching it moves the item into the round inventory; rabbits eat it.
/// </summary>
public class GamePiece_Pickup : GamePiece
{
    public GamePieceDefinition itemDefinition;

    public void Collect()
    {
        BoardHandler board = BoardHandler.Instance();
        int slot = board.inventory.TryAddItem(itemDefinition, transform.position);
        if (slot < 0)
            return;
        byte cell = BoardSerialization.Util.AxialCoordToGridIdx(gridLocation, board.centerTileLocation);
        mGoingAway = true;
        myGrid.DestroyGridObject(gameObject);
        WorldInteraction.Instance().QueuePlayerDidAction(new BoardSerialization.EventDef(cell, (byte)(BoardSerialization.Util.EVENT_INVENTORY_START + slot)));
    }

    // The item is kept as its index in the gameplay piece list.
    public override BoardSerialization.PlacedPieceInfo SerializePieceInfo()
    {
        BoardSerialization.PlacedPieceInfo info = new BoardSerialization.PlacedPieceInfo();
        info.m_State1 = BoardSerialization.Util.FindPieceTypeIndexFromPieceDef(itemDefinition);
        return info;
    }

    public override void DeserializeStateFromPieceInfo(BoardSerialization.PlacedPieceInfo pieceInfo)
    {
        itemDefinition = BoardSerialization.Util.FindGamePieceDefinitionFromPieceTypeIndex((byte)pieceInfo.m_State1);
    }
}

/*
 * At round end the bulb swaps itself for growthReplacementPrefab at the same cell: it unparents
 * itself, spawns the replacement, then destroys itself.
 */
using UnityEngine;

public class GamePiece_MetaBulb : GamePiece
{
    public GamePiece growthReplacementPrefab;

    public override void OnGameplayEvent(GameplayEventType type, HexGrid ownerGrid, string customEventName)
    {
        base.OnGameplayEvent(type, ownerGrid, customEventName);
        if (type == GameplayEventType.GameRoundFinished)
        {
            GridCoordAxial coord = this.gridLocation;
            gameObject.transform.SetParent(null);
            ownerGrid.SpawnGamePiece(coord, growthReplacementPrefab);
            GameObject.DestroyObject(gameObject);
        }
    }

}

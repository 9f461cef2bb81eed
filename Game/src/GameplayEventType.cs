/// <summary>
/// Events a grid dispatches to its pieces' action lists.
/// </summary>
public enum GameplayEventType
{
    Spawned,
    Destroyed,
    TurnFinished,
    PlayerActionExecuted,
    GameRoundFinished,
    FlyAway,
    grieferCollide,
    CombineMonoliths,
    CustomEventName,
}

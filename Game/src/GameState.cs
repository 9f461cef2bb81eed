/// <summary>
/// The top-level state of GardenGame; the two drag states name which drop targets a drag uses.
/// </summary>
public enum GameState
{
    Undefined,
    Intro,
    LaunchScreen,
    Meta,
    PregamePowerupSelect,
    Playing,
    GameOver,
    GameOver_WrapUp,
    GameplayDrag_TileDropTargets,
    InventoryDrag,
}

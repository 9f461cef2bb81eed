/// <summary>
/// Highlight of a piece or drop target. Default is 0, the state a new piece starts in.
/// </summary>
public enum HighlightState
{
    Default,
    Hovering,
    Selected,
    ValidTarget,
    GameplayDragHover,
    InventoryDragHover,
}

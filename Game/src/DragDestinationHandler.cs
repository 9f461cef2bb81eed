using UnityEngine;

/// <summary>
/// A drop target that WorldInteraction offers while an item or piece is dragged.
/// </summary>
public interface DragDestinationHandler
{
    bool IsValidDragTargetFor(GamePieceDefinition draggedDef);
    void SetHighlightState(HighlightState state);
    void DoDragRelease(GamePieceDefinition draggedDef, int fromInventoryIndex);
    GameObject GetDragHoverPreviewPrefab(GamePieceDefinition draggedDef);
}

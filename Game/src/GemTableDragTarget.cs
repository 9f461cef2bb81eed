/*
 * A drop slot for dragged piece definitions whose validation, highlight reaction and release
 * handling are supplied as delegates by its owner. It manages pooled highlight effects: leaving a
 * state recycles that state's effect, entering one fetches a new effect placed at the slot, and
 * then the owner's highlight callback runs. With no validation delegate, nothing counts as a valid
 * target.
 */
using UnityEngine;

public class GemTableDragTarget : MonoBehaviour, DragDestinationHandler
{
  public int slotID;
  public delegate bool ValidateDragTarget(GamePieceDefinition draggingPieceDef, GemTableDragTarget targetObj);
  public ValidateDragTarget onValidateDragTarget;

  public delegate void DoSetHighlightState(HighlightState highlightState, GemTableDragTarget targetObj);
  public DoSetHighlightState onSetHighlightState;

  public delegate void OnDoDragRelease(GamePieceDefinition definition, GemTableDragTarget targetObj);
  public OnDoDragRelease onDragRelease;

  GameObject validTargetHighlight;
  GameObject hoverHighlight;
  HighlightState mHighlightState = HighlightState.Default;

	public bool IsValidDragTargetFor(GamePieceDefinition draggingPieceDef)
	{
        if (onValidateDragTarget != null)
            return onValidateDragTarget(draggingPieceDef, this);
	else
	    return false;
  }

	public void SetHighlightState(HighlightState newState)
	{
        // Unity's overloaded comparison makes this true once the component has been destroyed.
        if (this == null)
        {
            Debug.LogError("GemTableDragTarget has null transform in SetHighlightState!");
            return;
        }
    // Returns the effect of the state being left to its pool; the hover effect is optional and
    // only exists when its prefab is assigned.
    switch(mHighlightState)
    {
      case HighlightState.ValidTarget:
        if(validTargetHighlight == null)
        {
          Debug.LogError("GemTableDragTarget.SetHighlightState has null validTargetHighlight when leaving ValidTarget state");
        }
        ObjectPools.Instance().RecycleGeneric(GardenGame.Instance().fx_GemTargetHightlight, validTargetHighlight);
        validTargetHighlight = null;
        break;
      case HighlightState.InventoryDragHover:
        if(GardenGame.Instance().fx_GemTargetHoverHighlight)
        {
          if(hoverHighlight == null)
          {
            Debug.LogError("GemTableDragTarget.SetHighlightState has null hoverHighlight when leaving ValidTarget state");
          }
          ObjectPools.Instance().RecycleGeneric(GardenGame.Instance().fx_GemTargetHoverHighlight, hoverHighlight);
        }
        hoverHighlight = null;
        break;
    }
    // The new state is recorded before its effect is fetched and before the owner is told.
    mHighlightState = newState;
		switch(newState)
		{
      case HighlightState.ValidTarget:
        if(validTargetHighlight == null)
        {
          validTargetHighlight = ObjectPools.Instance().GetGeneric(GardenGame.Instance().fx_GemTargetHightlight);
          validTargetHighlight.transform.SetPositionAndRotation(this.transform.position, this.transform.rotation);
        }
        break;
      case HighlightState.InventoryDragHover:
        if (hoverHighlight == null && GardenGame.Instance().fx_GemTargetHoverHighlight)
        {
          hoverHighlight = ObjectPools.Instance().GetGeneric(GardenGame.Instance().fx_GemTargetHoverHighlight);
          hoverHighlight.transform.SetPositionAndRotation(this.transform.position, this.transform.rotation);
        }
        break;
    }
    
    if (onSetHighlightState != null)
			onSetHighlightState(newState, this);
	}

    /// <summary>
    /// The inventory index is not passed on; the owner receives only the definition and this slot.
    /// </summary>
    public void DoDragRelease(GamePieceDefinition draggingPieceDef, int fromInventoryIndex)
	{
		if ( onDragRelease != null)
			onDragRelease(draggingPieceDef, this);
	}

    private void OnDestroy()
    {
        // Going back to Default on destroy returns any active highlight effect to its pool.
        SetHighlightState(HighlightState.Default);
    }

    public GameObject GetDragHoverPreviewPrefab(GamePieceDefinition draggingPiece)
    {
        // The hover preview is the piece's spawn prefab itself.
        return draggingPiece.spawnPrefab.gameObject;
    }

}

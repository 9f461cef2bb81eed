using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// The view of one inventory slot: its item's icon and count. The EventSystem drag events drag
/// it; its UI_InventoryDisplay decides where a drag may start and what a release does.
/// </summary>
public class UI_InventoryItemDisplay : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void DragEvent(UI_InventoryItemDisplay item);

    public RawImage icon;
    public Text countText;
    public float flyTime = 0.3f;

    [System.NonSerialized] public GamePieceDefinition itemDefinition; // null for an empty slot
    [System.NonSerialized] public Inventory myInventory;
    [System.NonSerialized] public int inventoryIndex;
    [System.NonSerialized] public UI_InventoryDisplay owner;
    [System.NonSerialized] public UI_InventoryDisplay dropTarget; // the display it was dropped on
    [System.NonSerialized] public bool dragEnabled = true;
    [System.NonSerialized] public bool animating;

    bool dragging;
    bool notifyOnArrival;
    Vector3 homeLocalPosition;

    public void Show(UI_InventoryDisplay display, int index, Vector3 home)
    {
        owner = display;
        myInventory = display.inventory;
        inventoryIndex = index;
        homeLocalPosition = home;
        itemDefinition = myInventory.TryGetItemDefAtIndex(index);
        if (icon)
        {
            icon.enabled = itemDefinition != null;
            if (itemDefinition)
                icon.texture = GamePieceIconManager.Instance().GetIcon(itemDefinition);
        }
        if (countText)
            countText.text = itemDefinition ? myInventory.GetItemCount(index).ToString() : "";
        if (!dragging && !animating)
            transform.localPosition = home;
    }

    public void EnableDrag()
    {
        SetDragEnabled(true);
    }

    public void DisableDrag()
    {
        SetDragEnabled(false);
    }

    void SetDragEnabled(bool enable)
    {
        dragEnabled = enable;
        if (icon)
            icon.color = enable ? Color.white : Color.gray;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        dropTarget = null;
        dragging = owner && owner.TryDragStart(this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (dragging)
            transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (dragging)
        {
            dragging = false;
            owner.EndItemDrag(this);
        }
    }

    /// <summary>
    /// Puts the view back in its slot, at once or flying there (the owner is then told it arrived).
    /// </summary>
    public void ReturnHome(bool fly)
    {
        dragging = false;
        if (fly && gameObject.activeInHierarchy)
            FlyHome(transform.position, true);
        else
            transform.localPosition = homeLocalPosition;
    }

    // An item added from a screen position flies from there into its slot.
    public void FlyIn(Vector3 screenPosition)
    {
        if (gameObject.activeInHierarchy && !dragging)
            FlyHome(screenPosition, false);
    }

    void FlyHome(Vector3 from, bool notify)
    {
        StopAllCoroutines();
        animating = true;
        notifyOnArrival = notify;
        transform.position = from;
        StartCoroutine(EffectsUtilities.InterpolateObjectPos(from, transform.parent.TransformPoint(homeLocalPosition), transform, flyTime, Arrived));
    }

    void Arrived(GameObject me)
    {
        animating = false;
        transform.localPosition = homeLocalPosition;
        if (notifyOnArrival)
            owner.ItemReachedParentSlot(this);
    }
}

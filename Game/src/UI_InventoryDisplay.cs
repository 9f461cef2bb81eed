/*
 * Keeps one UI_InventoryItemDisplay per inventory slot in step with an Inventory through its add
 * and remove events, placing slot n at slotSpacing * n along x. The static currentDraggedItem lets
 * only one drag run across all displays: TryDragStart claims it and each way a drag ends clears
 * it. Unity's EventSystem calls OnDrop on the display under the pointer before the view's
 * OnEndDrag, so when a view calls EndItemDrag, its dropTarget already names that display, if there
 * is one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Shows an Inventory as one item view per slot and runs the drags of those views. A release over
/// another display that accepts drops adds the item there; a release over a valid world drag
/// destination (WorldInteraction) takes the item out of the inventory and drops it there; any
/// other release flies the item back and raises onDraggedItemFailedPlacement.
/// </summary>
public class UI_InventoryDisplay : MonoBehaviour, IDropHandler
{
    public UI_InventoryItemDisplay itemPrefab; // one copy per slot, under itemRoot
    public Transform itemRoot;
    public float slotSpacing = 100f;
    public bool acceptItemDrops; // items dragged from other displays may be dropped here
    public GameObject descriptionRoot;
    public Text description;

    [System.NonSerialized] public Inventory inventory;
    public event UI_InventoryItemDisplay.DragEvent onDraggedItemFailedPlacement = delegate { };

    // The view of each slot, and the same views where the slot holds an item (null otherwise).
    protected List<UI_InventoryItemDisplay> uiItemSlots = new List<UI_InventoryItemDisplay>();
    protected List<UI_InventoryItemDisplay> inventoryItems = new List<UI_InventoryItemDisplay>();

    /// <summary>
    /// Shared by all displays. It is set only by TryDragStart and cleared when a drag ends, when a
    /// drag is forced down, or by StaticReset.
    /// </summary>
    public static UI_InventoryItemDisplay currentDraggedItem;

    public static bool IsDraggingItem()
    {
        return currentDraggedItem != null;
    }

    public static void ForceReleaseDraggedItem()
    {
        if (currentDraggedItem)
            currentDraggedItem.owner.ForceDropDraggedItems();
    }

    public static void StaticReset()
    {
        currentDraggedItem = null;
    }

    /// <summary>
    /// Unsubscribes from the previous inventory before subscribing, so calling Init again, as
    /// OnEnable does, never doubles the handlers.
    /// </summary>
    public void Init(Inventory inv)
    {
        if (inventory)
        {
            inventory.onInventoryItemAdded -= OnItemAdded;
            inventory.onInventoryItemRemoved -= OnItemRemoved;
        }
        inventory = inv;
        inv.onInventoryItemAdded += OnItemAdded;
        inv.onInventoryItemRemoved += OnItemRemoved;
        // Views past the new item count are destroyed from the end down. For example, with 5 views
        // and 3 items, indices 4 and then 3 are removed, and slots 0..2 are refreshed below.
        for (int i = uiItemSlots.Count - 1; i >= inv.ItemCount(); i--)
        {
            if (uiItemSlots[i])
                Destroy(uiItemSlots[i].gameObject);
            uiItemSlots.RemoveAt(i);
            inventoryItems.RemoveAt(i);
        }
        for (int i = 0; i < inv.ItemCount(); i++)
            UpdateSlot(i);
    }

    public virtual void OnEnable()
    {
        if (inventory)
            Init(inventory);
    }

    public virtual void OnDisable()
    {
        ForceDropDraggedItems();
    }

    void OnItemAdded(Inventory inv, int index, Vector3 position, bool positionIsHudSpace, bool startDrag)
    {
        UpdateSlot(index);
        Camera cam = Camera.main;
        // A zero position means there is no origin to fly from. A world position also needs a main
        // camera to turn it into a screen point.
        if (position != Vector3.zero && (positionIsHudSpace || cam))
            uiItemSlots[index].FlyIn(positionIsHudSpace ? position : cam.WorldToScreenPoint(position));
    }

    void OnItemRemoved(Inventory inv, int index)
    {
        UpdateSlot(index);
    }

    void UpdateSlot(int index)
    {
        // Grows both lists together so that any index, such as one past the end from an add event,
        // has an entry. The two lists always keep the same length.
        while (uiItemSlots.Count <= index)
        {
            uiItemSlots.Add(null);
            inventoryItems.Add(null);
        }
        UI_InventoryItemDisplay view = uiItemSlots[index];
        if (!view)
        {
            view = Instantiate(itemPrefab, itemRoot ? itemRoot : transform);
            view.gameObject.SetActive(true);
            uiItemSlots[index] = view;
        }
        view.Show(this, index, new Vector3(slotSpacing * index, 0f, 0f));
        // Show reads the slot first, so a view is listed as holding an item only while the
        // inventory has one at this index.
        inventoryItems[index] = view.itemDefinition ? view : null;
    }

    public bool HasAnimatingItems()
    {
        foreach (UI_InventoryItemDisplay view in uiItemSlots)
        {
            if (view && view.animating)
                return true;
        }
        return false;
    }

    public void ForceDropDraggedItems()
    {
        UI_InventoryItemDisplay item = currentDraggedItem;
        // Only the display that owns the dragged view ends the drag, so disabling any other
        // display leaves the drag running.
        if (item && item.owner == this)
        {
            currentDraggedItem = null;
            if (WorldInteraction.Instance())
                WorldInteraction.Instance().CancelInventoryDrag();
            item.ReturnHome(false);
        }
    }

    public virtual bool TryDragStart(UI_InventoryItemDisplay item)
    {
        // Refuses while another drag runs, for a disabled view, for an empty slot, and in
        // non-interactive mode.
        if (currentDraggedItem || !item.dragEnabled || !item.itemDefinition || WorldInteraction.IsNonInteractiveMode)
            return false;
        currentDraggedItem = item;
        return true;
    }

    public void OnDrop(PointerEventData eventData)
    {
        UI_InventoryItemDisplay item = eventData.pointerDrag ? eventData.pointerDrag.GetComponent<UI_InventoryItemDisplay>() : null;
        if (item)
            item.dropTarget = this;
    }

    // Called by a dragged view of this display when it is released.
    public void EndItemDrag(UI_InventoryItemDisplay item)
    {
        UI_InventoryDisplay target = item.dropTarget;
        item.dropTarget = null;
        WorldInteraction world = WorldInteraction.Instance();
        if (target)
        {
            if (world)
                world.CancelInventoryDrag();
            // Every drop on a display cancels the world drag first. A drop back on its own display
            // only sends the view flying home.
            if (target == this)
            {
                currentDraggedItem = null;
                item.ReturnHome(true);
            }
            else if (target.acceptItemDrops && target.inventory && target.inventory.TryAddItem(item.itemDefinition, item.transform.position, true) >= 0)
                ItemDragSucceeded(item);
            else
                ItemDragFailed(item);
            return;
        }
        // With no target display, the world decides. A missing WorldInteraction or no accepting
        // destination counts as a failed placement.
        DragDestinationHandler destination = world ? world.EndInventoryDrag(item.itemDefinition) : null;
        if (destination == null)
        {
            ItemDragFailed(item);
            return;
        }
        // The definition and slot index are copied before the removal, so the destination gets the
        // values the drag started with.
        GamePieceDefinition def = item.itemDefinition;
        int index = item.inventoryIndex;
        inventory.RemoveItem(index);
        destination.DoDragRelease(def, index);
        ItemDragSucceeded(item);
    }

    protected virtual void ItemDragSucceeded(UI_InventoryItemDisplay draggedItem)
    {
        currentDraggedItem = null;
        if (draggedItem)
            draggedItem.ReturnHome(false);
    }

    void ItemDragFailed(UI_InventoryItemDisplay draggedItem)
    {
        currentDraggedItem = null;
        onDraggedItemFailedPlacement(draggedItem);
        if (draggedItem)
            draggedItem.ReturnHome(true);
    }

    // A released view is back in its slot: show the slot's current count.
    public virtual void ItemReachedParentSlot(UI_InventoryItemDisplay draggedItem)
    {
        // The slot can be gone by the time the view lands, for example after the inventory shrank,
        // so only an index still within the count is refreshed.
        if (draggedItem.inventoryIndex < inventory.ItemCount())
            UpdateSlot(draggedItem.inventoryIndex);
    }
}

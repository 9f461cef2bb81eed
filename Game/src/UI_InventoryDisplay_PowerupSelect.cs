/*
 * Runs a powerup picker whose entries are dragged onto the game board's inventory display. A
 * running energy cost is reset on enable, and which entries may be dragged is worked out again
 * after every drag start, successful drop and trash drop. While the panel is enabled it listens to
 * the game display's failed-placement event, so a powerup dragged off the board and dropped
 * nowhere is destroyed and removed. CommitPowerupPurchases takes the cost from energy and ends the
 * guide creature's thought bubble. In a limited demo, placing a second powerup opens an upgrade
 * screen, and declining it removes the powerup just placed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_InventoryDisplay_PowerupSelect : UI_InventoryDisplay
{
    [SerializeField]
    public UI_InventoryDisplay gameInventoryDisplay;
    private GuideCreature creature;
    [NonSerialized]
    public int currentEnergyCost;
    private UI_InventoryItemDisplay currentlyDisplayed;
    public Text powerupName;

    public UI_InventoryDisplay_PowerupSelect()
    {
    }

    public override void OnEnable()
    {
        this.currentEnergyCost = 0;
        // Added here and removed in OnDisable, so trash drops are handled only while this panel is
        // active.
        this.gameInventoryDisplay.onDraggedItemFailedPlacement += new UI_InventoryItemDisplay.DragEvent(this.OnDraggedEnabledPowerupToTrash);
        this.UpdatePowerupEnabledState();
        this.descriptionRoot.SetActive(false);
    }

    private void UpdatePowerupEnabledState()
    {
        for (int i = 0; i < this.inventoryItems.Count; i++)
        {
            UI_InventoryItemDisplay itemDisplay = this.inventoryItems[i];
            // An entry stays draggable only if the energy check passes, the board inventory holds
            // none of its definition, and it does not match the definition being dragged right
            // now.
            bool canEnable = itemDisplay != null && this.currentEnergyCost + 0 <= GardenGame.Instance().GetEnergy();
            if (itemDisplay != null && BoardHandler.Instance().inventory.HasAtLeastOne(itemDisplay.itemDefinition))
            {
                canEnable = false;
            }
            if (itemDisplay != null && UI_InventoryDisplay.currentDraggedItem != null && UI_InventoryDisplay.currentDraggedItem.itemDefinition == itemDisplay.itemDefinition)
            {
                canEnable = false;
            }
            if (canEnable)
            {
                // The index is shared with uiItemSlots, so that list needs at least as many
                // entries as inventoryItems.
                this.EnableItem(i);
            }
            else
            {
                this.DisableItem(i);
            }
        }
    }

    public override void OnDisable()
    {
        this.gameInventoryDisplay.onDraggedItemFailedPlacement -= new UI_InventoryItemDisplay.DragEvent(this.OnDraggedEnabledPowerupToTrash);
    }

    public void UpdatePowerupCounts()
    {
        Inventory inventory = BoardHandler.Instance().inventory;
        for (int i = 0; i < inventory.ItemCount(); i++)
        {
            GamePieceDefinition gamePieceDefinition = inventory.TryGetItemDefAtIndex(i);
            if (gamePieceDefinition)
            {
                // Tops each filled slot up to its definition's addCount. For example, a count of 1
                // with addCount 3 adds two copies, and a count already at addCount or above adds
                // none.
                for (int j = inventory.GetItemCount(i); j < gamePieceDefinition.addCount; j++)
                {
                    inventory.AddItemAtIndex(gamePieceDefinition, i, Vector3.zero, true, false);
                }
            }
        }
    }

    public void CommitPowerupPurchases()
    {
        GuideCreature guideCreature = BoardHandler.Instance().roundData.creature;
        if (guideCreature)
        {
            // Energy is written only for a positive cost. For example, energy 10 and cost 3 sets
            // energy to 7.
            if (this.currentEnergyCost > 0)
            {
				int newEnergyAmt = GardenGame.Instance().GetEnergy() - this.currentEnergyCost;
                GardenGame.Instance().SetEnergy(newEnergyAmt, true, true);
            }
            // The thought bubble ends whenever a creature exists, even with no cost.
            guideCreature.EndThoughtBubble();
        }
    }

    public void EnableDraggedDescription(UI_InventoryItemDisplay item)
    {
        this.descriptionRoot.SetActive(true);
        description.text = item.itemDefinition.description;
        this.powerupName.text = item.itemDefinition.displayName;
        this.currentlyDisplayed = item;
    }

    public void DisableDraggedDescription(UI_InventoryItemDisplay item)
    {
        // Hides the description only for the item last shown, so a late call for an older item
        // leaves a newer drag's text visible.
        if (item == this.currentlyDisplayed)
        {
            this.descriptionRoot.SetActive(false);
        }
    }

    public override bool TryDragStart(UI_InventoryItemDisplay item)
    {
        if (base.TryDragStart(item))
        {
            // Runs only when the base class accepted the drag. The refresh then blocks other
            // entries of the same definition for as long as the drag lasts.
            this.EnableDraggedDescription(item);
            this.UpdatePowerupEnabledState();
            return true;
        }
        return false;
    }

    protected override void ItemDragSucceeded(UI_InventoryItemDisplay draggedItem)
    {
        // Captured before the base call so the callback can later find which game slot holds this
        // powerup.
        GamePieceDefinition def = draggedItem.itemDefinition;
        base.ItemDragSucceeded(draggedItem);
        this.currentEnergyCost += 0;
        this.UpdateCreatureEnergy();
        this.UpdatePowerupEnabledState();
        this.DisableDraggedDescription(draggedItem);
		// Checked after the drop, so a count above one means at least one other powerup was
		// already placed.
		if (Platform.Get().IsLimitedDemo() && this.gameInventoryDisplay.inventory.NonNullItemCount() > 1)
        {
            UIManager.Instance().ShowFullScreenUpgradeScreen(true, "ADD_SONG", 0f, UIScreen_Upgrade.Location.POWER_UP, delegate(bool success)
            {
                // On decline, the first game slot holding this definition is emptied and the
                // states are refreshed. On accept, two bonus turns are added only if the platform
                // has stopped reporting a limited demo.
                if (!success) {
					for (int i = 0; i < this.gameInventoryDisplay.inventory.ItemCount (); i++) {

						GamePieceDefinition oldItem = this.gameInventoryDisplay.inventory.TryGetItemDefAtIndex (i);
						if (oldItem != null && oldItem == def) {
							this.gameInventoryDisplay.inventory.RemoveItem (i);
							UpdatePowerupEnabledState ();
							return;
						}
					}
                }
				else if (!Platform.Get().IsLimitedDemo())
                {
                    BoardHandler.Instance().AddBonusTurns(2, Vector3.zero);
                }
            });
        }
    }

    private void OnDraggedEnabledPowerupToTrash(UI_InventoryItemDisplay item)
    {
        GamePieceDefinition gamePieceDefinition = item.itemDefinition;
        for (int i = 0; i < this.inventoryItems.Count; i++)
        {
            // Only a definition offered by this panel changes the cost, and the break limits that
            // change to one match.
            if (this.inventoryItems[i].itemDefinition == gamePieceDefinition)
            {
                this.currentEnergyCost -= 0;
                this.UpdateCreatureEnergy();
                break;
            }
        }
        this.DisableDraggedDescription(item);
        UnityEngine.Object.DestroyImmediate(item.gameObject);
        // The entry is removed from the dropped item's own inventory at the item's index, which
        // need not be this panel's inventory.
        item.myInventory.RemoveItem(item.inventoryIndex);
        this.UpdatePowerupEnabledState();
    }

    private void EnableItem(int myItemIndex)
    {
        // The item display may be absent or null at this index, but its slot is always switched.
        if (myItemIndex < this.inventoryItems.Count && (this.inventoryItems[myItemIndex] != null))
        {
			this.inventoryItems [myItemIndex].EnableDrag ();
        }
        this.uiItemSlots[myItemIndex].EnableDrag();
    }

    private void DisableItem(int myItemIndex)
    {
		if (this.inventoryItems.Count > myItemIndex && (this.inventoryItems[myItemIndex] != null))
        {
			this.inventoryItems [myItemIndex].DisableDrag ();
        }
        this.uiItemSlots[myItemIndex].DisableDrag();
    }

    public override void ItemReachedParentSlot(UI_InventoryItemDisplay draggedItem)
    {
        base.ItemReachedParentSlot(draggedItem);
        // An item that returns to its own slot becomes draggable again.
        this.EnableItem(draggedItem.inventoryIndex);
        this.DisableDraggedDescription(draggedItem);
    }

    private void UpdateCreatureEnergy()
    {
    }

    private void DisableItem(UI_InventoryItemDisplay item)
    {
    }

    private void EnableItem(UI_InventoryItemDisplay item)
    {
    }
}

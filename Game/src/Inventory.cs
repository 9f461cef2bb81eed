/*
 * Keeps a list of slots, each holding one item definition and a count, where null marks an empty
 * slot. TryAddItem chooses a slot and passes it to AddItemAtIndex, which fills the slot and raises
 * onInventoryItemAdded. RemoveItem lowers a count, empties the slot at zero and raises
 * onInventoryItemRemoved. When persistInventory is set, each count change saves the total count of
 * that definition under inventorySaveID plus its name. LoadInventory reads those totals back for a
 * given item list and adds the items again one at a time, with isLoading set so that those adds
 * don't write the totals while they are being read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

[System.Serializable]
public class Inventory : MonoBehaviour {

	[System.Serializable]
	public class InventoryItem {
		public GamePieceDefinition itemDef;
		public int count;
	}
	public delegate void InventoryItemAdded(Inventory inventory,int itemIndex, Vector3 atPosition,bool positionIsHudSpace,bool startDrag);
	public event InventoryItemAdded onInventoryItemAdded = delegate { };
	
	public delegate void InventoryItemRemoved(Inventory inventory,int itemIndex);
	public event InventoryItemRemoved onInventoryItemRemoved = delegate { };

	public float redEnergy;
	public int maxItemCount = 3;
	public bool allowStacking = true;
	public bool persistInventory;
	private bool isLoading;
	public string inventorySaveID = "inv_";

	private List<InventoryItem> itemList = new List<InventoryItem>();
	[System.NonSerialized]
	public GamePieceDefinition[] fixedItemArrangements;

	void Start() {
	}

	/// <summary>
	/// While playing, the index selects from the debug cheat list, and otherwise from the meta
	/// inventory list, so it must be in range for whichever list applies.
	/// </summary>
	public void SpawnCheatItem(int index) {
		if (GardenGame.Instance().mGameState == GameState.Playing) {
			TryAddItem(GardenGame.Instance().mDebugCheatItems[index],Vector3.zero,false,-1);
		}else{
			TryAddItem(GardenGame.Instance().allMetaInventoryItemPossibilities[index],Vector3.zero,false,-1);
		}
	}

	/// <summary>
	/// Returns the slot index used, or -1 if nothing was added. The slot is chosen in this order:
	/// with stacking on, the first slot holding the same definition; otherwise the first null slot,
	/// replaced by the definition's fixed arrangement position if it has one; otherwise a new slot
	/// at the end, but only while below maxItemCount, where -1 means no limit. Example: with
	/// maxItemCount 3 and slots [A, null, B], adding C fills slot 1; with [A, B, C] the add fails.
	/// </summary>
	public int TryAddItem(GamePieceDefinition item, Vector3 position, bool hudSpacePosition = false, int forceIndex = -1, bool startDrag = false) {
		int insertIndex = -1;
		bool added = false;

		if (item.spawnPrefab == null) {
			Debug.LogError("Couldn't add item to inventory because there's no spawnPrefab set on it: " + item.name);
			return -1;
		}

		int existingItemIndex = this.allowStacking ? FindItemIndex(item) : -1;
		if(existingItemIndex != -1) {
			this.AddItemAtIndex(item, existingItemIndex, position, hudSpacePosition, startDrag);
			added = true;
			insertIndex = existingItemIndex;
		} else {
			int availableIndex = FindAvailableIndex(item);
			// The loop doesn't break, so if a definition appears more than once in the
			// arrangement, the last matching position wins.
			if (this.fixedItemArrangements != null) {
				for (var i = 0;i < this.fixedItemArrangements.Length;i++) {
					var itemDef = this.fixedItemArrangements[i];
					if (itemDef == item) {
						availableIndex = i;
					}
				}
			}
			if (availableIndex != -1) {
				this.AddItemAtIndex(item, availableIndex, position, hudSpacePosition, startDrag);
				added = true;
				insertIndex = availableIndex;
			} else if (this.itemList.Count < this.maxItemCount || this.maxItemCount == -1) {
				insertIndex = this.itemList.Count;
				this.AddItemAtIndex(item, this.itemList.Count, position, hudSpacePosition, startDrag);
				added = true;
			}
		}


		// The failure effect and the inventory-full message are shown only when a fail effect
		// prefab is assigned; the effect is destroyed after 2 seconds.
		if (!added && GardenGame.Instance().fx_InventoryAddFail) {
			GameObject failFx = GameObject.Instantiate(GardenGame.Instance().fx_InventoryAddFail, position,Quaternion.identity);
			GameObject.Destroy(failFx,2);
			LocalizedString msg = "msg_InventoryFull";
			UIManager.Instance().SetPlayerMessage((string)msg,3,Color.white,0);
		}

		return insertIndex;
	}

	/// <summary>
	/// Adds one to an occupied slot, or pads the list with nulls up to index and puts a new entry
	/// with count 1 there. Example: with 2 slots and index 4, three nulls are added and the new
	/// entry goes into slot 4 of 5.
	/// </summary>
	public void AddItemAtIndex(GamePieceDefinition item, int index, Vector3 position, bool hudSpacePosition, bool startDrag) {
		int newCount = 0;

		if(itemList.Count > index && itemList[index] != null) {
			itemList[index].count += 1;
			newCount = itemList[index].count;
		} else {
			while(index > itemList.Count - 1) {
				itemList.Add(null);
			}
			if(index < itemList.Count) {
				InventoryItem newInventoryItem = new InventoryItem();
				newInventoryItem.count = 1;
				newInventoryItem.itemDef = item;
				itemList[index] = newInventoryItem;
				newCount = 1;
			}
		}

		if(persistInventory && !isLoading) {
			// The save key is the prefix plus the item name, so it holds the count of all slots
			// holding that definition.
			SaveGame.SetInt(inventorySaveID + item.name,SavedCount(item), true);
		}
		
		onInventoryItemAdded(this,index, position, hudSpacePosition, startDrag);
	}

	/// <summary>
	/// Goes through RemoveItem one unit at a time, so each removal raises the event and updates the
	/// saved total; the slots end up null and the list keeps its length.
	/// </summary>
	public void Empty() {
		for(int i = 0; i < this.itemList.Count; i++) {
			while (GetItemCount(i) > 0) {
				RemoveItem(i);
			}
		}
	}

	public bool HasAtLeastOne(GamePieceDefinition item) {
		for(int i = 0; i < itemList.Count; i++) {
			if(itemList[i] != null && itemList[i].itemDef == item) {
				if(itemList[i].count > 0) {
					return true;
				}
			}
		}
		return false;
	}

	private int FindItemIndex(GamePieceDefinition itemDef) {
		for(int i = 0;i < itemList.Count;i++) {
			if (itemList[i] != null && itemList[i].itemDef == itemDef) {
				return i;
			}
		}

		return -1;
	}

	// The count of every slot holding itemDef, as one saved count.
	private int SavedCount(GamePieceDefinition itemDef) {
		int count = 0;
		foreach (var item in itemList) {
			if (item != null && item.itemDef == itemDef) {
				count += item.count;
			}
		}
		return count;
	}

	private int FindAvailableIndex(GamePieceDefinition itemDef) {
		for(int i = 0;i < itemList.Count;i++) {
			if (itemList[i] == null) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// The slot must hold an item. The saved total is written before the slot is cleared, while its
	/// definition can still be read.
	/// </summary>
	public void RemoveItem(int index) {
		this.itemList[index].count -= 1;

		if(persistInventory) {
			SaveGame.SetInt(inventorySaveID + itemList[index].itemDef.name,SavedCount(itemList[index].itemDef), true);
		}

		if (itemList[index].count <= 0) {
			itemList[index] = null;
		}

		if(onInventoryItemRemoved != null) {
			onInventoryItemRemoved(this,index);
		}
	}

	/// <summary>
	/// Drops all slots at once, with no events and no save writes.
	/// </summary>
	public void ClearInventory() {
		itemList.Clear();
	}

	/// <summary>
	/// Counts all slots, including empty ones.
	/// </summary>
	/// <returns>The slot count.</returns>
	public int ItemCount() {
		return itemList.Count;
	}
	
	/// <summary>
	/// Counts occupied slots, not units: two slots with counts 3 and 1 give 2.
	/// </summary>
	public int NonNullItemCount() {
		int count = 0;
		foreach (var item in itemList) {
			if (item != null) {
				if (item.count > 0) {
					count++;
				}
			}
		}
		return count;
	}

	public bool HasAtLeastOneItem() {
		foreach (var item in itemList) {
			if (item != null && (item.count > 0)) {
				return true;
			}
		}
		return false;
	}

	public int GetItemCount(int itemIndex) {
		if(itemList.Count > itemIndex && itemList[itemIndex] != null) {
			return itemList[itemIndex].count;
		} else {
			return 0;
		}
	}

	/// <summary>
	/// Like RemoveItem, but it sets the count directly and raises no event; a count of zero or less
	/// empties the slot.
	/// </summary>
	public void SetItemCount(int index, int count) {
		itemList[index].count = count;

		if (persistInventory) {
			SaveGame.SetInt(inventorySaveID + itemList[index].itemDef.name,SavedCount(itemList[index].itemDef), true);
		}

		if (itemList[index].count <= 0) {
			itemList[index] = null;
		}
	}

	public GamePieceDefinition TryGetItemDefAtIndex(int itemIndex) {
		if(itemIndex < itemList.Count && itemList[itemIndex] != null) {
			return itemList[itemIndex].itemDef;
		}
		
		return null;
	}

	/// <summary>
	/// Clears the slots and re-adds each saved unit through TryAddItem, so stacking and
	/// maxItemCount apply as for any other add. With fixItemArrangements, each definition's
	/// position in allPossibleItems becomes its slot. Example: a saved total of 2 for the item at
	/// position 3 pads the list to slot 3, and with stacking on, the second add stacks there to a
	/// count of 2.
	/// </summary>
	public void LoadInventory(GamePieceDefinition[] allPossibleItems, bool fixItemArrangements) {
		isLoading = true;
		itemList.Clear();
		if(fixItemArrangements) {
			this.fixedItemArrangements = allPossibleItems;
		}
		for(int i = 0; i < allPossibleItems.Length; i++) {
			int savedCount = SaveGame.GetInt(this.inventorySaveID + allPossibleItems[i].name, 0);
			while(savedCount > 0) {
				TryAddItem(allPossibleItems[i],Vector3.zero,true);
				
				savedCount--;
			}
		}
		isLoading = false;
	}
}

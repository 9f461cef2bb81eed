/*
 * Keeps a list of GamePieceDefinition items capped at maxItemCount and raises onInventoryChanged
 * after each add or remove.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PowerUpInventory : MonoBehaviour {
	public List<GamePieceDefinition> itemList;

	public delegate void InventoryChange(PowerUpInventory inventory);  // declare the event signature
	public event InventoryChange onInventoryChanged = delegate { }; // initially blank callback
	public int maxItemCount = 1000;

	public PowerUpInventory()
	{
		itemList = new List<GamePieceDefinition>();
	}

	public void AddItem(GamePieceDefinition item)
	{
		// At the cap the item is dropped and no event fires. With the default of 1000, the 1001st
		// add is ignored.
		if(itemList.Count < maxItemCount) {
			itemList.Add(item);
			onInventoryChanged(this);
		}
	}

	public void RemoveItem(int index) {
		// The index must lie within itemList, since List.RemoveAt throws otherwise.
		itemList.RemoveAt(index);
		onInventoryChanged(this);
	}

	public void ClearInventory() {
		itemList.Clear();
	}
}

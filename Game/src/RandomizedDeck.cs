/*
 * Holds int values as cards and draws one at random without replacement. The number of copies
 * added sets each value's weight.
 */
using UnityEngine;
using System.Collections.Generic;

public class RandomizedDeck {
	public List<int> items = new List<int>(50);

	public void Clear() {
		items.Clear();
	}
	
	public int DrawRandomItem() {
		// With an empty deck, Random.Range(0, 0) returns 0 and items[0] throws, so callers must
		// check IsEmpty first.
		int removeIdx = Random.Range(0, items.Count);
		int retVal = items[removeIdx];
		items.RemoveSwap(removeIdx);
		return retVal;
	}

	public bool IsEmpty() {
		return items.Count == 0;
	}

	public void AddItem(int value, int cardCount) {
		// For example, AddItem(7, 3) adds three 7s. A cardCount of zero or less adds nothing.
		for (int i = 0; i < cardCount; ++i) {
			items.Add(value);
		}
	}
}

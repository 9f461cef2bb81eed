using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A gem table. Each child slot takes one gem dragged from the meta inventory: a slot wanting Empty
/// takes any gem, a blank (Meta_Dirt) slot none, any other slot only its own gem. The placed gems
/// are saved under the key given by SetSaveKey.
/// </summary>
public class GamePiece_Planter : GamePiece
{
	public List<Transform> childSlots = new List<Transform>();
	public List<PieceType> desiredPieceTypes = new List<PieceType>();
	[NonSerialized]
	public List<GamePiece> childPieces = new List<GamePiece>();

	public event Action<GamePiece_Planter> onGemStatusChanged;

	string saveKey;
	bool completed;
	GameObject filledObject;

	void Start()
	{
		SyncSlots();
		// The drop targets hang off the planter, not the slots, since clearing a slot destroys
		// its children.
		for (int i = 0; i < childSlots.Count; i++)
		{
			GemTableDragTarget target = Instantiate(GardenGame.Instance().dragTargetPrefab, childSlots[i].position, childSlots[i].rotation, transform);
			target.slotID = i;
			target.onValidateDragTarget = IsValidSlot;
			target.onDragRelease = OnGemDropped;
			WorldInteraction.Instance().AddDragDestination(target.transform, target, GameState.InventoryDrag);
		}
	}

	void SyncSlots()
	{
		while (childPieces.Count < childSlots.Count)
		{
			childPieces.Add(null);
		}
		while (desiredPieceTypes.Count < childSlots.Count)
		{
			desiredPieceTypes.Add(PieceType.Empty);
		}
	}

	// Drops go to the slots, never to the planter itself.
	public override bool IsValidDragTargetFor(GamePieceDefinition pieceDef)
	{
		return false;
	}

	bool IsValidSlot(GamePieceDefinition def, GemTableDragTarget target)
	{
		PieceType type = def.spawnPrefab.mType;
		PieceType wanted = desiredPieceTypes[target.slotID];
		return !completed && !childPieces[target.slotID] && type >= PieceType.Meta_GemRed && type <= PieceType.Meta_GemYellow
			&& (wanted == PieceType.Empty || wanted == type);
	}

	// The inventory display has already taken the gem out of the meta inventory.
	void OnGemDropped(GamePieceDefinition def, GemTableDragTarget target)
	{
		PlaceGem(target.slotID, def);
		GemsChanged();
	}

	void PlaceGem(int slot, GamePieceDefinition def)
	{
		GamePiece gem = Instantiate(def.spawnPrefab, childSlots[slot].position, childSlots[slot].rotation, childSlots[slot]);
		gem.pieceDefinition = def;
		childPieces[slot] = gem;
	}

	void GemsChanged()
	{
		SaveGemState();
		if (onGemStatusChanged != null)
		{
			onGemStatusChanged(this);
		}
	}

	static GamePieceDefinition GemDefinition(PieceType type)
	{
		return Array.Find(GardenGame.Instance().allMetaInventoryItemPossibilities, d => d && d.spawnPrefab && d.spawnPrefab.mType == type);
	}

	public void SetSaveKey(string key)
	{
		saveKey = key;
	}

	/// <summary>
	/// "key + gems" holds one bit per filled slot, "key + gem + slot" that slot's gem type (its
	/// wanted type when missing).
	/// </summary>
	public void SaveGemState()
	{
		int filled = 0;
		for (int i = 0; i < childPieces.Count; i++)
		{
			if (childPieces[i])
			{
				filled |= 1 << i;
				SaveGame.SetInt(saveKey + "gem" + i, (int)childPieces[i].mType);
			}
		}
		SaveGame.SetInt(saveKey + "gems", filled);
	}

	public void LoadGemState()
	{
		SyncSlots();
		int filled = SaveGame.GetInt(saveKey + "gems", 0);
		for (int i = 0; i < childSlots.Count; i++)
		{
			if (childPieces[i])
			{
				childPieces[i].transform.SetParent(null);
				Destroy(childPieces[i].gameObject);
				childPieces[i] = null;
			}
			GamePieceDefinition def = (filled & 1 << i) != 0 ? GemDefinition((PieceType)SaveGame.GetInt(saveKey + "gem" + i, (int)desiredPieceTypes[i])) : null;
			if (def)
			{
				PlaceGem(i, def);
			}
		}
	}

	/// <summary>
	/// Every slot that wants a gem holds it.
	/// </summary>
	public bool HasCorrectGems()
	{
		SyncSlots();
		for (int i = 0; i < childSlots.Count; i++)
		{
			PieceType wanted = desiredPieceTypes[i];
			if (wanted != PieceType.Empty && wanted != PieceType.Meta_Dirt && (!childPieces[i] || childPieces[i].mType != wanted))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Closes the slots and shows the filled table, growing it in unless animate is false (restore).
	/// </summary>
	public void SetChallengeCompleted(bool animate = true)
	{
		completed = true;
		GameObject prefab = GardenGame.Instance().gemTableFilledPrefab;
		if (!filledObject && prefab)
		{
			filledObject = Instantiate(prefab, transform.position, transform.rotation, transform);
			if (animate)
			{
				Vector3 scale = filledObject.transform.localScale;
				filledObject.transform.localScale = Vector3.zero;
				filledObject.transform.DOScale(scale, 0.5f);
			}
		}
	}

	public void UncompleteChallenge()
	{
		completed = false;
		if (filledObject)
		{
			Destroy(filledObject);
		}
	}

	public void DoCheatSolve()
	{
		SyncSlots();
		for (int i = 0; i < childSlots.Count; i++)
		{
			PieceType wanted = desiredPieceTypes[i];
			GamePieceDefinition def = GemDefinition(wanted);
			if (!childPieces[i] && wanted != PieceType.Empty && wanted != PieceType.Meta_Dirt && def)
			{
				PlaceGem(i, def);
			}
		}
		GemsChanged();
	}
}

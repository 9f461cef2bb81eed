/*
 * Checks pregame powerup selection through GameRun: in the demo, choosing a second powerup opens
 * the upgrade prompt, and skipping it takes that second choice back. Inventory stacking, slot
 * reuse and persistence are tested directly. A persisted inventory stores one count per definition
 * under inventorySaveID plus the definition name, and LoadInventory rebuilds the slots from those
 * counts.
 */
using UnityEngine;
using Xunit;

public class PowerupTests
{
	[Fact]
	public void ChosenPowerupsGoIntoTheRoundAndTheDemoLimitOpensTheUpgradePrompt()
	{
		string[] shows = new GameRun(debugBuild: true).Play(GameRun.Welcome, "click UnlockAllButton", "wait 1", "click PlayButton", "wait 4",
			"click BoardPlayButton", "wait 3", "show", "drop PowerupInventory 0 BoardInventory", "wait 1", "show", "drop PowerupInventory 1 BoardInventory", "wait 1", "show",
			"click FullSkipUpgradeButton", "wait 1", "show", "click StartRoundButton", "wait 3", "show").Split("> show");

		Assert.StartsWith("state: PregamePowerupSelect", GameRun.Last(shows[1], "state:"));
		Assert.Contains("PowerupsScreen:", shows[1]);
		Assert.Equal("inventory: 0:Water x1", GameRun.Last(shows[2], "inventory:"));
		Assert.DoesNotContain("FullUpgradeScreen:", shows[2]);
		Assert.Equal("inventory: 0:Water x1, 1:EndlessSeeds x1", GameRun.Last(shows[3], "inventory:"));
		Assert.Contains("FullUpgradeScreen:", shows[3]);
		// Skipping the upgrade closes the prompt and removes the EndlessSeeds that opened it.
		Assert.DoesNotContain("FullUpgradeScreen:", shows[4]);
		Assert.Equal("inventory: 0:Water x1", GameRun.Last(shows[4], "inventory:"));
		Assert.StartsWith("state: Playing", GameRun.Last(shows[5], "state:"));
		Assert.Equal("inventory: 0:Water x2", GameRun.Last(shows[5], "inventory:"));
	}

	[Fact]
	public void InventoryStacksFillsFreedSlotsAndKeepsSavedCounts()
	{
		GardenGame game = InProcess.Game();
		// The add-failure effect is cleared before the full inventory refuses defs[2] below.
		game.fx_InventoryAddFail = null;
		GamePieceDefinition[] defs = game.allPowerupItems;
		var inv = new GameObject("Inv").AddComponent<Inventory>();
		inv.maxItemCount = 2;
		inv.persistInventory = true;
		inv.inventorySaveID = "tinv_";

		// A repeated definition stacks in slot 0, a new one takes slot 1, and with maxItemCount 2
		// a third definition gets -1.
		Assert.Equal(0, inv.TryAddItem(defs[0], Vector3.zero));
		Assert.Equal(0, inv.TryAddItem(defs[0], Vector3.zero));
		Assert.Equal(1, inv.TryAddItem(defs[1], Vector3.zero));
		Assert.Equal(-1, inv.TryAddItem(defs[2], Vector3.zero));
		// Removing from slot 0 leaves 1 of its stack of 2, while slot 1 held a single item and
		// becomes null but still counts in ItemCount.
		inv.RemoveItem(0);
		inv.RemoveItem(1);
		Assert.Equal(1, inv.GetItemCount(0));
		Assert.Null(inv.TryGetItemDefAtIndex(1));
		Assert.Equal(2, inv.ItemCount());
		Assert.Equal(1, inv.NonNullItemCount());
		// The freed slot 1 is reused, and the saved count for the removed defs[1] drops to 0.
		Assert.Equal(1, inv.TryAddItem(defs[2], Vector3.zero));
		Assert.Equal(0, SaveGame.GetInt("tinv_" + defs[1].name, -1));

		var loaded = new GameObject("Loaded").AddComponent<Inventory>();
		loaded.inventorySaveID = "tinv_";
		loaded.LoadInventory(defs, true);
		Assert.Equal(defs[0], loaded.TryGetItemDefAtIndex(0));
		Assert.Equal(1, loaded.GetItemCount(0));
		// The loaded slots are not the saved slots: defs[2], which sat in slot 1, comes back at
		// slot 2.
		Assert.Equal(defs[2], loaded.TryGetItemDefAtIndex(2));
		Assert.False(loaded.HasAtLeastOne(defs[1]));

		// Without stacking, one definition in two slots keeps the count of both.
		var unstacked = new GameObject("Unstacked").AddComponent<Inventory>();
		unstacked.allowStacking = false;
		unstacked.persistInventory = true;
		unstacked.inventorySaveID = "tuinv_";
		unstacked.TryAddItem(defs[3], Vector3.zero);
		Assert.Equal(1, unstacked.TryAddItem(defs[3], Vector3.zero));
		// Two single-item slots of defs[3] save a total of 2, and removing slot 0 saves 1.
		Assert.Equal(2, SaveGame.GetInt("tuinv_" + defs[3].name, -1));
		unstacked.RemoveItem(0);
		Assert.Equal(1, SaveGame.GetInt("tuinv_" + defs[3].name, -1));
	}
}

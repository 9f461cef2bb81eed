/*
 * Checks the full-game prompt that opens when a second powerup is chosen in the demo. Buying
 * leaves the game unpaid, a rewarded ad keeps the powerup, and offline play shows a network error
 * and then a wait dialog. Both analytics logs record each step. PlatformSteam is tested in process
 * against SteamStandIn, whose owned flag is reset in finally so that later tests start unowned.
 */
using System.IO;
using Steamworks;
using UnityEngine;
using Xunit;

public class UpgradeTests
{
	[Fact]
	public void DemoLimitOffersTheUpgradeWhosePurchaseStaysUnpaidWhileTheAdKeepsThePowerup()
	{
		var run = new GameRun();
		string output = run.Play(GameRun.Welcome, "key L", "key O", "key V", "key E",
			"click PlayButton", "wait 4", "click BoardPlayButton", "wait 3",
			"drop PowerupInventory 0 BoardInventory", "drop PowerupInventory 1 BoardInventory", "wait 1", "click StartRoundButton", "show",
			"click FullBuyButton", "wait 1", "show", "click FullWatchAdButton", "wait 5", "show");

		string[] shows = output.Split("\nstate: ");
		Assert.Contains("FullUpgradeScreen: Title=\"Get the full game\" Price=\"$9.99\"", shows[1]);
		Assert.Contains("[FullBuyButton] [FullWatchAdButton] [FullSkipUpgradeButton]", shows[1]);
		// The prompt takes the pointer from the screens below it: the round does not start past it.
		Assert.Contains("error: StartRoundButton is covered by FullUpgradeScreen", output);
		Assert.StartsWith("PregamePowerupSelect,", shows[1]);
		Assert.Contains("FullUpgradeScreen:", shows[2]);
		Assert.Contains("inventory: 0:Water x1, 1:EndlessSeeds x1", shows[2]);
		// The covered click means the round has not begun, so it still shows all five turns.
		Assert.Contains("round: turns left 5,", shows[2]);
		Assert.DoesNotContain("FullUpgradeScreen:", shows[3]);
		Assert.Contains("Ad finished: rewardedVideo", output);
		Assert.Contains("inventory: 0:Water x1, 1:EndlessSeeds x1", shows[3]);
		Assert.Contains("round: turns left 5,", shows[3]);
		string firebase = File.ReadAllText(run.Path("analytics-firebase.log")), unity = File.ReadAllText(run.Path("analytics-unity.log"));
		Assert.Contains("LogEvent show_upsell_POWER_UP", firebase);
		Assert.Contains("LogEvent start_fullgame_purchase_POWER_UP", firebase);
		Assert.Contains("LogEvent watch_ad_POWER_UP", firebase);
		Assert.Contains("event=Watch_Ad Location=POWER_UP", unity);
		// The Buy click logs the start of a purchase, but no completed purchase reaches the Unity
		// log.
		Assert.DoesNotContain("purchase_full_game", unity);
	}

	[Fact]
	public void OfflineTheBuyButtonShowsTheNetworkErrorAndTheAdIsAWaitDialog()
	{
		var run = new GameRun();
		// With GARDEN_OFFLINE set, FullBuyButton opens the network error dialog instead of a
		// purchase.
		run.Settings["GARDEN_OFFLINE"] = "1";
		string[] shows = run.Play(GameRun.Welcome, "key L", "key O", "key V", "key E",
			"click PlayButton", "wait 4", "click BoardPlayButton", "wait 3", "drop PowerupInventory 0 BoardInventory", "drop PowerupInventory 1 BoardInventory",
			"wait 1", "click FullBuyButton", "show", "click DialogOkButton", "click FullWatchAdButton", "wait 2", "show", "wait 29", "show").Split("\nstate: ");

		Assert.Contains("DialogScreen: Message=\"Network error. Please check your connection and try again.\" [DialogOkButton]", shows[1]);
		// Two seconds into the ad wait the countdown reads 27; after 29 more seconds the dialog
		// and the prompt are gone and both powerups remain.
		Assert.Contains("DialogScreen: Message=\"Please wait... 27\"", shows[2]);
		Assert.Contains("FullUpgradeScreen:", shows[2]);
		Assert.DoesNotContain("DialogScreen:", shows[3]);
		Assert.DoesNotContain("FullUpgradeScreen:", shows[3]);
		Assert.Contains("inventory: 0:Water x1, 1:EndlessSeeds x1", shows[3]);
	}

	[Fact]
	public void SteamPlatformSellsOnlyWhenTheStoreSaysOwned()
	{
		InProcess.Reset();
		var steam = new GameObject("Platform").AddComponent<PlatformSteam>();
		string answer = null;
		try
		{
			Assert.True(steam.IsLimitedDemo());
			steam.InitiateFullVersionPurchase((ok, error) => answer = ok + ":" + error);
			// The answer comes only on the next engine step, not during the call.
			Assert.Null(answer);
			Engine.Step(0.1f);
			Assert.StartsWith("False:The purchase did not go through", answer);

			SteamStandIn.SetOwnedForTest(true);
			Assert.False(steam.IsLimitedDemo());
			steam.InitiateFullVersionPurchase((ok, error) => answer = ok + ":" + error);
			Engine.Step(0.1f);
			Assert.Equal("True:", answer);
		}
		finally
		{
			SteamStandIn.SetOwnedForTest(false);
		}
	}
}

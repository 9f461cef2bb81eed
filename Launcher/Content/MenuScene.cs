// Scene "MenuScene" (loaded additively by GameLoader): the UI root, which UIManager makes persistent, with
// the UIManager, its camera, the EventSystem, the bug reporter and every screen, in blank placeholder art.
// Buttons are named after what they do (names unique: `click <name>` finds them). Screens start hidden,
// and UIManager shows them by game state; the privacy screen and the letterboxes start active. The full-screen
// screens have a raycast-target background that takes the pointer from what is drawn below them: the popups
// draw in a canvas above the others, the privacy screen in one above those.
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using B = Launcher.Build;

namespace Launcher
{
	public static class MenuScene
	{
		// World1's NavNodes that get a checkpoint button on the meta screen (UIScreen_Meta binds them by name).
		static readonly string[] checkpointNodes = { "StartNode", "NavNode_PathA(1)" };

		public static void Build()
		{
			// The patch notes UIScreen_PatchNotes loads (English; the launch screen pops them up once per version).
			Engine.RegisterResource("PatchNotes/PatchNotes_en", new TextAsset("What's new: the garden now runs on every machine."));

			Transform root = B.UI("UI", null).transform;
			Stretch(root);
			root.gameObject.AddComponent<Canvas>();
			UIManager ui = root.gameObject.AddComponent<UIManager>();
			GameObject cam = B.Obj("UICamera", root);
			ui.UICamera = cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();
			// Under the persistent root, so the UI keeps its event system across world loads.
			B.Obj("EventSystem", root).AddComponent<EventSystem>();
			ui.tempObjectParent = B.UI("TempObjects", root).transform;
			var reporter = B.Obj("BugReporter", root).AddComponent<ITBugReporter.ITBugReporterManager>();

			UI_InventoryItemDisplay item = ItemPrefab();
			Transform t;

			// Options, leaderboard, bug report, patch notes, upgrades and dialog are opened by other screens.
			var options = Screen<UI_ScreenOptions>(root, "OptionsScreen", out t);
			ui.screen_Options = options;
			FullScreen(options, 1);
			Txt("Title", t, "Options");
			options.resolution = Drop("ResolutionDropdown", t);
			options.fullscreen = Go("FullscreenToggle", t).AddComponent<Toggle>();
			options.quality = Drop("QualityDropdown", t);
			options.sfxVolume = Go("SfxVolumeSlider", t).AddComponent<Slider>();
			options.musicVolume = Go("MusicVolumeSlider", t).AddComponent<Slider>();
			options.m_DefaultSelected = Btn("OptionsBackButton", t, options.OnBTN_Back, "Back");

			var board = Screen<UIScreen_Leaderboard>(root, "LeaderboardScreen", out t);
			ui.screen_Leaderboard = board;
			FullScreen(board, 1);
			Txt("Title", t, "Leaderboard");
			board.mRanks = new List<Text>();
			board.mNames = new List<Text>();
			board.mScores = new List<Text>();
			for (int i = 0; i < 5; i++)
			{
				Transform row = Go("Row" + i, t).transform;
				board.mRanks.Add(Txt("Rank", row));
				board.mNames.Add(Txt("Name", row));
				board.mScores.Add(Txt("Score", row));
			}
			board.mUp = Btn("PageUpButton", t, board.Btn_PageUp, "Up");
			board.mDown = Btn("PageDownButton", t, board.Btn_PageDown, "Down");
			board.m_DefaultSelected = Btn("CloseLeaderboardButton", t, () => board.gameObject.SetActive(false), "Close");

			var bug = Screen<UIScreen_BugReport>(root, "BugReportScreen", out t);
			ui.screen_BugReport = bug;
			FullScreen(bug, 1);
			Txt("Title", t, "Report a bug");
			bug.reporter = reporter;
			reporter.screenshotPreview = Go("ScreenshotPreview", t).AddComponent<RawImage>();
			bug.title = Go("BugTitle", t).AddComponent<InputField>();
			bug.description = Go("BugDescription", t).AddComponent<InputField>();
			bug.email = Go("BugEmail", t).AddComponent<InputField>();
			bug.screenshot = Go("ScreenshotToggle", t).AddComponent<Toggle>();
			bug.category = Drop("BugCategory", t);
			bug.category.AddOptions(new List<string> { "Gameplay", "Art", "Audio", "UI", "Other" });
			bug.Message = Txt("Message", t);
			bug.submit = B.Button("SubmitBugReportButton", t, bug.OnSubmit, "Submit");
			Btn("CancelBugReportButton", t, bug.OnBack, "Cancel");

			var notes = Screen<UIScreen_PatchNotes>(root, "PatchNotesScreen", out t);
			ui.screen_patchNotes = notes;
			FullScreen(notes, 1);
			Txt("Title", t, "Patch notes");
			notes.notes = Txt("Notes", t);
			Btn("ClosePatchNotesButton", t, () => notes.gameObject.SetActive(false), "Close");

			ui.screen_upgrade = Upgrade(root, "UpgradeScreen", "");
			ui.screen_upgradeFullScreen = Upgrade(root, "FullUpgradeScreen", "Full");
			FullScreen(ui.screen_upgradeFullScreen, 1);

			// ShowDialog/HideDialog show and hide the dialog's own object (its Update runs the countdown while shown).
			var dialog = Screen<UIScreen_Dialog>(root, "DialogScreen", out t);
			ui.screen_Dialog = dialog;
			FullScreen(dialog, 1);
			dialog.mRoot = dialog.gameObject;
			dialog.mMessage = Txt("Message", t);
			dialog.mButton = Btn("DialogOkButton", t, dialog.BTN_OK, "OK");

			var launch = Screen<UIScreen_Launch>(root, "LaunchScreen", out t);
			ui.screen_launch = launch;
			FullScreen(launch);
			Txt("Title", t, "Welcome to the garden");
			launch.versionLabel = Txt("Version", t);
			launch.menuMusicSource = launch.gameObject.AddComponent<AudioSource>();
			launch.menuMusicSource.loop = true;
			launch.m_DefaultSelected = Btn("PlayButton", t, launch.OnBTN_Play, "Play");
			launch.newSkipTutBN = Btn("SkipTutorialButton", t, launch.OnBTN_PlaySkipTutorial, "Skip tutorial");
			launch.leaderboardBtn = Btn("LeaderboardButton", t, launch.OnBTN_Leaderboard, "Leaderboard");
			Btn("OptionsButton", t, Open(options), "Options");
			launch.exitBtn = Btn("ExitButton", t, launch.OnBTN_Exit, "Exit");
			Btn("TwitterButton", t, launch.OnTwitterBtn, "Twitter");
			Btn("FacebookButton", t, launch.OnFacebookBtn, "Facebook");
			Btn("DiscordButton", t, launch.OnDiscordBtn, "Discord");
			// Debug: the screen shows the unlock buttons in debug builds only; the gem cheat is four unlabelled
			// buttons pressed in the order 0, 1, 3; the debug overlay opens in debug builds only.
			launch.unlockAllBtn = Btn("UnlockAllButton", t, launch.OnBTN_UnlockAll, "Unlock all");
			launch.unlockAllNodesBtn = Btn("UnlockAllNodesButton", t, launch.OnBTN_UnlockAllNodes, "Unlock all nodes");
			for (int i = 0; i < 4; i++)
			{
				int n = i;
				Btn("GemCheat" + i, t, () => launch.OnDoGemsCheatButton(n), null);
			}
			Btn("DebugScreenButton", t, ui.PressedDebugScreen, null);
			// Jumping to the world's meta state from the title works only with the world open in the editor.
			launch.editorOnlyButtons = Go("EditorOnlyButtons", t, Application.isEditor);
			Btn("MetaButton", launch.editorOnlyButtons.transform, launch.OnBTN_Meta, "Meta");

			// Playing (round HUD); its inventory display takes the powerups dropped on it.
			var play = Screen<UIScreen_Playing>(root, "PlayingScreen", out t);
			ui.screen_playing = play;
			play.scoreParent = Go("Score", t);
			play.scoreCounter = Txt("ScoreCounter", play.scoreParent.transform, "0");
			play.addCounterTemplate = Txt("PointsPopup", play.scoreParent.transform).gameObject;
			play.addCounterTemplate.SetActive(false);
			Txt("TurnsLabel", t, "Turns left:");
			play.turnCounter = Txt("TurnCounter", t);
			HighScore(t, out play.highscoreRoot, out play.highscoreCounter, out play.newHighScore);
			play.inventoryUI = Display<UI_InventoryDisplay>("BoardInventory", t, item);
			play.inventoryUI.acceptItemDrops = true;
			play.inventoryHintArrow = Txt("InventoryHint", t, "Drag an item onto the garden").gameObject;
			play.growBtn = Btn("GrowButton", t, play.DoGrow, "Grow");
			play.growBtn.AddComponent<Animator>();
			play.undoButton = Btn("UndoButton", t, play.OnBTN_Undo, "Undo");
			Btn("PlayingLeaderboardButton", t, play.OnBTN_Leaderboard, "Leaderboard");
			Btn("BackToWorldButton", t, play.OnBTN_Back, "Back");

			var powerups = Screen<UIScreen_PowerupInventory>(root, "PowerupsScreen", out t);
			ui.screen_Powerups = powerups;
			powerups.m_Animator = powerups.gameObject.AddComponent<Animator>();
			Txt("Title", t, "Choose your powerups");
			var select = Display<UI_InventoryDisplay_PowerupSelect>("PowerupInventory", t, item);
			powerups.inventoryUI = select;
			select.gameInventoryDisplay = play.inventoryUI;
			select.descriptionRoot = Go("PowerupDescription", t);
			select.powerupName = Txt("PowerupName", select.descriptionRoot.transform);
			select.description = Txt("Description", select.descriptionRoot.transform);
			powerups.defaultSelection = B.Button("StartRoundButton", t, powerups.OnPlay, "Start");

			var over = Screen<UIScreen_GameOver>(root, "GameOverScreen", out t);
			ui.screen_GameOver = over;
			FullScreen(over);
			Txt("Title", t, "Garden finished");
			over.finalScore = Txt("FinalScore", t, "0");
			over.energyMeter = Go("EnergyMeter", t).AddComponent<Image>();
			Txt("GemsLabel", t, "Gems earned:");
			over.gemCountLabel = Txt("GemCount", t);
			over.pointParticles = Go("PointParticles", t).AddComponent<ParticleSystem>();
			over.scrollRect = Go("Tally", t).AddComponent<ScrollRect>();
			over.itemListRoot = (RectTransform)Go("Items", over.scrollRect.transform).transform;
			over.scrollRect.content = over.itemListRoot;
			over.itemUIPrefab = TallyRowPrefab();
			// No handler of its own: the round adds its wrap-up to the button when it finishes.
			over.OkButton = Btn("ContinueButton", t, null, "Continue");
			over.OkButton.SetActive(false);

			// Meta: zoom back, hint and checkpoint buttons; needs the world camera, so it starts hidden.
			var meta = Screen<UIScreen_Meta>(root, "MetaScreen", out t);
			ui.screen_meta = meta;
			meta.cameraBackBtn = Btn("ZoomBackButton", t, meta.OnCameraZoomBack, "Back");
			meta.mHintButton = Btn("HintButton", t, meta.BTN_Hint, "Hint");
			meta.mHintPrefab = B.Prefab("Hint", null);
			meta.mBtnRoot = Go("Checkpoints", t);
			foreach (string node in checkpointNodes)
			{
				var ck = B.Button("Checkpoint" + node, meta.mBtnRoot.transform, null, node).gameObject.AddComponent<UI_CheckpointButton>();
				ck.mNodeName = node;
				meta.mCheckpoints.Add(ck);
			}

			var metaInv = Screen<UIScreen_MetaInventory>(root, "MetaInventoryScreen", out t);
			ui.screen_metaInventory = metaInv;
			metaInv.gameObject.AddComponent<Animator>();
			metaInv.inventoryUI = Display<UI_InventoryDisplay>("MetaInventory", t, item);
			metaInv.inputBlocker = Go("InputBlocker", t).transform;

			// Gameplay modes: pause and score in the world and in rounds; holds the meta pattern previews,
			// which start with it in the world (their manager lives there) and stay up during rounds.
			var modes = Screen<UIScreen_GameplayModes>(root, "GameplayModesScreen", out t);
			ui.screen_gamePlayModes = modes;
			modes.scoreCounter = Txt("ModesScore", t, "0");
			HighScore(t, out modes.highscoreRoot, out modes.highScoreText, out modes.newHighScore);
			Btn("PauseButton", t, modes.OnBTN_Pause, "Pause");
			modes.leaderboardButton = Btn("ModesLeaderboardButton", t, Open(board), "Leaderboard");
			modes.stopRecordingButton = Btn("StopRecordingButton", t, modes.OnBTN_StopRecording, "Stop recording");
			modes.stopRecordingButton.SetActive(false);
			var patterns = Go("MetaPatterns", t).AddComponent<UIScreen_MetaPatterns>();
			patterns.previewListRoot = Go("Previews", patterns.transform).transform;
			patterns.previewPrefab = Go("PatternPreview", patterns.transform).AddComponent<UIWidget_MetaPatternPreview>();
			patterns.previewPrefab.patternPreviewRoot = Go("Pieces", patterns.previewPrefab.transform);

			var pause = Screen<UIScreen_Pause>(root, "PauseScreen", out t);
			ui.screen_Paused = pause;
			FullScreen(pause);
			Txt("Title", t, "Paused");
			Btn("ResumeButton", t, pause.OnBTN_Resume, "Resume");
			pause.btn_MainMenu = Btn("MainMenuButton", t, pause.OnBTN_MainMenu, "Main menu");
			pause.btn_FinishGarden = Btn("FinishGardenButton", t, pause.OnBTN_FinishGarden, "Finish garden");
			Btn("BugReportButton", t, pause.onBTN_BugReport, "Report a bug");
			Btn("PauseOptionsButton", t, Open(options), "Options");
			pause.btn_ExitGame = Btn("PauseExitButton", t, pause.OnBTN_Exit, "Exit");
			// Hidden by the screen itself.
			pause.btn_reset = Btn("RestartButton", t, pause.OnBTN_Restart, "Restart");
			pause.btn_StartRecording = Btn("RecordButton", t, pause.OnBTN_Record, "Record");
			pause.btn_StartBroadcasting = Btn("BroadcastButton", t, pause.OnBTN_Broadcast, "Broadcast");

			var text = Screen<UIScreen_TextOverlay>(root, "TextOverlayScreen", out t);
			ui.screen_TextOverlay = text;
			FullScreen(text);
			text.label = Txt("Text", t);
			Btn("CloseTextButton", t, text.Dismiss, LocalizationManager.GetTermTranslation("OK"));

			var unlock = Screen<UIScreen_UnlockOverlay>(root, "UnlockOverlayScreen", out t);
			ui.screen_UnlockOverlay = unlock;
			FullScreen(unlock);
			unlock.headerLabel = Txt("Header", t);
			unlock.contentLabel = Txt("Content", t);
			unlock.descriptionLabel = Txt("Description", t);
			unlock.previewRoot = Go("Preview", t).transform;
			Btn("CloseUnlockButton", t, unlock.Dismiss, LocalizationManager.GetTermTranslation("CONTINUE"));

			var privacy = Screen<UIScreen_Privacy>(root, "PrivacyScreen", out t, true);
			ui.screen_privacy = privacy;
			FullScreen(privacy, 2);
			Txt("Text", t, "We collect anonymous play statistics to improve the game. Please accept the privacy policy to play.");
			privacy.m_DefaultSelected = Btn("AcceptPrivacyButton", t, privacy.OnBTN_Accept, "Accept");

			// Shown by the letterboxes themselves in cinematic views.
			var bars = Go("Letterboxes", root).AddComponent<UIScreen_Letterboxes>();
			bars.letterboxTop = (RectTransform)Go("LetterboxTop", bars.transform, false).transform;
			bars.letterboxBottom = (RectTransform)Go("LetterboxBottom", bars.transform, false).transform;
		}

		static GameObject Go(string name, Transform parent, bool active = true) { return B.UI(name, parent, active); }
		static Text Txt(string name, Transform parent, string text = "") { return B.Label(name, parent, text); }
		static GameObject Btn(string name, Transform parent, UnityAction handler, string label) { return B.Button(name, parent, handler, label).gameObject; }
		static UnityAction Open(Component screen) { return () => screen.gameObject.SetActive(true); }

		static T Screen<T>(Transform root, string name, out Transform t, bool active = false) where T : Component
		{
			T s = Go(name, root, active).AddComponent<T>();
			t = s.transform;
			return s;
		}

		// Over the whole screen, with a raycast-target background; sortingOrder > 0: in a canvas of that order.
		static void FullScreen(Component screen, int sortingOrder = 0)
		{
			Stretch(screen.transform);
			screen.gameObject.AddComponent<Image>();
			if (sortingOrder == 0) return;
			Canvas c = screen.gameObject.AddComponent<Canvas>();
			c.overrideSorting = true;
			c.sortingOrder = sortingOrder;
		}

		static void Stretch(Transform t)
		{
			var r = (RectTransform)t;
			r.anchorMin = Vector2.zero;
			r.anchorMax = new Vector2(1f, 1f);
			r.sizeDelta = Vector2.zero;
		}

		static Dropdown Drop(string name, Transform parent)
		{
			Dropdown d = Go(name, parent).AddComponent<Dropdown>();
			d.captionText = Txt("Label", d.transform);
			return d;
		}

		static T Display<T>(string name, Transform parent, UI_InventoryItemDisplay item) where T : UI_InventoryDisplay
		{
			T d = Go(name, parent).AddComponent<T>();
			d.itemPrefab = item;
			d.itemRoot = Go("Items", d.transform).transform;
			return d;
		}

		// The high score panel: "High score: n" filled through its HIGHSCORE parameter, or the new-high label.
		static void HighScore(Transform parent, out GameObject root, out Text counter, out Text newHigh)
		{
			root = Go("HighScore", parent);
			counter = Txt("HighScoreText", root.transform, "High score: {[HIGHSCORE]}");
			counter.gameObject.AddComponent<I2.Loc.LocalizationParamsManager>();
			newHigh = Txt("NewHighScore", root.transform, "New high score!");
		}

		static UIScreen_Upgrade Upgrade(Transform root, string name, string prefix)
		{
			Transform t;
			var up = Screen<UIScreen_Upgrade>(root, name, out t);
			Txt("Title", t, "Get the full game");
			up.mPriceText = Txt("Price", t);
			up.mAdText = Txt("AdText", t);
			Btn(prefix + "BuyButton", t, up.Btn_PurchaseUpgrade, "Buy");
			up.watchAdButton = Btn(prefix + "WatchAdButton", t, up.Btn_WatchAd, "Watch a video");
			up.mContinue = Btn(prefix + "SkipUpgradeButton", t, up.Btn_Skip, "No thanks");
			return up;
		}

		// One inventory slot view (icon and count), copied per slot by UI_InventoryDisplay.
		static UI_InventoryItemDisplay ItemPrefab()
		{
			UI_InventoryItemDisplay view = null;
			B.Prefab("InventoryItem", go =>
			{
				view = go.AddComponent<UI_InventoryItemDisplay>();
				view.icon = Go("Icon", go.transform).AddComponent<RawImage>();
				view.countText = Txt("Count", go.transform);
			});
			return view;
		}

		// One row of the game-over tally.
		static GameOverItemPreview TallyRowPrefab()
		{
			GameOverItemPreview row = null;
			B.Prefab("GameOverItemPreview", go =>
			{
				go.AddComponent<RectTransform>();
				row = go.AddComponent<GameOverItemPreview>();
				row.icon = Go("Icon", go.transform).AddComponent<RawImage>();
				row.nameLabel = Txt("Name", go.transform);
				row.countLabel = Txt("Count", go.transform);
				row.pointsLabel = Txt("Points", go.transform);
			});
			return row;
		}
	}
}

using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Persistent loader that survives scene loads. The first instance wins, and any later copy
/// destroys itself in Start.
/// </summary>
public class GameLoader : MonoBehaviour
{
	static GameLoader instance;

	string activeGameplayScene;

	public GameObject mtestingPrefab;

	public static GameLoader Instance() {
		return instance;
	}

	// Use this for initialization
	void Start () {
		// Singleton-ize this game object, since it is persistent.
		if (instance == null) {
			// This runs once, only for the first instance, before the options and platform setup.
			Input.multiTouchEnabled = false;

			instance = this;

			Debug.Log("Game Version: " + GameVersion.GetVersionString());
			
			// Create platforms things
			Platform.Create();

			// Load options for saved settings
			GameOptions.LoadOptions();

			// When play starts inside a gameplay scene rather than the menu, that scene is
			// recorded as active so LoadPrimaryScene won't load it again.
			if (gameObject.scene.name != "MenuScene" && activeGameplayScene == null)
			{
				activeGameplayScene = gameObject.scene.name;
			}

			// Don't destroy GameLoader
			DontDestroyOnLoad( gameObject );

			// Build all singleton-based objects
			StartCoroutine(LoadSingletonsAndUI());
		} else {
			// Destroy since we are a duplicate
			Destroy( gameObject );
			return;
		}
	}

	// For deleting everything and reloading the game state. Frees GLA's using old vertex
	// information from prefabs. Should mostly be called when in Beta builds.
	public delegate void GameResetDel();

	/// <summary>
	/// It starts as an empty delegate, so raising it needs no null check when nothing has
	/// subscribed.
	/// </summary>
	public static event GameResetDel OnGameWasReset = delegate { };

	/// <summary>
	/// Does the game reset.
	/// </summary>
	/// <param name="loadEntryScene">When true, we load the entry scene.</param>
	public static void DoGameReset(bool resetSave, bool loadEntryScene = true) {	

		// The save and playtime are cleared only on request. Otherwise the rebuilt game restores
		// from the existing save.
		if (resetSave)
		{
			CylelinAnalytics.ResetPlaytime();
			SaveGame.Reset();
		}

		// Cleared so the next LoadPrimaryScene loads its scene even when the name matches the
		// previous one.
		Instance().activeGameplayScene = null;
		// Destroy all todo with garden game state
		DestroyImmediate(GardenGame.Instance().gameObject);
		// WorldInteraction is the only singleton checked for existence before destroying.
		if (WorldInteraction.Instance()) DestroyImmediate(WorldInteraction.Instance().gameObject);
		DestroyImmediate(ActionObjectEngine.Instance().gameObject);
		DestroyImmediate(UIManager.Instance().ParentUIObject());
		DestroyImmediate(ObjectPools.Instance().gameObject);
		
		// Raised after the game objects are gone but while the loader object still exists.
		OnGameWasReset();
		
		// Destroy singletons for GameLoader
		DestroyImmediate(Instance().gameObject);
		
		// Static fields outlive DestroyImmediate, so each class clears its own state here.
		CinematicCamera.StaticReset();
		CinematicMode.StaticReset();
		GlobalObjectVariables.StaticReset();
		HexGrid.StaticReset();
		WorldInteraction.StaticReset();
		GamePiece.StaticReset();
		MetaArrow.StaticReset();


		UI_InventoryDisplay.StaticReset();

		// With false, the world stays torn down and the caller picks the next scene.
		if (loadEntryScene) {
			// Reload scene
			SceneManager.LoadScene("Entry");
		}
	}

	public string ActiveGameplayScene() {
		return activeGameplayScene;
	}

	public static string MAIN_SCENE_NAME = "World1";

	/// <summary>
	/// True only while LoadPrimaryScene_Internal waits on the async scene load.
	/// </summary>
	public static bool loadingPrimaryScene = false;

	/// <summary>
	/// A non-empty value makes startup load that debug save and then World1. It is cleared after
	/// one use.
	/// </summary>
	public static string debugLoadSuffix = string.Empty;

	// Build singletons.
	// NOTE: This is very delicate and may break since we are spawning active in-scene objects and linking them together.
	IEnumerator LoadSingletonsAndUI()
	{		
		// Instantiate this early so Awake is called
		GardenGame game = GardenGame.Instance();

		// Load UI scene
		if (!UIManager.Instance())
		{
			Debug.Log("Loading UI Scene");
			// Loaded additively so the menu scene sits alongside the gameplay scene instead of
			// replacing it.
			AsyncOperation loader = SceneManager.LoadSceneAsync("MenuScene", LoadSceneMode.Additive);
			while (!loader.isDone)
			{
				yield return null;
			}
			// Two extra frames after isDone let objects in the menu scene start before UIManager
			// is used.
			yield return null;
			yield return null;
		}
		
		UIManager.Instance().AllScenesLoaded();

		// A debug save is loaded before the game reads its inventories and energy from the save.
		if (debugLoadSuffix != string.Empty)
		{
			SaveGame.DebugLoad(debugLoadSuffix);
		}

		// This is so other stuff has a chance to Instantiate to Awake() before we receive the event
		// that all scenes are loaded.
		game.AllScenesLoaded();


		if (!Application.isEditor)
		{
			CylelinAnalytics.Enable();
			CylelinAnalytics.InitFirebaseAnalytics();
		}
		else
		{
			CylelinAnalytics.Disable();
		}

		CylelinAnalytics.SetGameSpecificStats(EvergardenStats.Instance());

		// This used to be in the load scene corountine, wait till UI and singletons are loaded
		if (debugLoadSuffix != string.Empty)
		{
			debugLoadSuffix = string.Empty;

			// The debug save is loaded first, so the restore steps in LoadPrimaryScene_Internal
			// read it.
			LoadPrimaryScene("World1", GameState.Meta, 0.5f, 0.5f);
		}

	}

	// Handling level loading, which is any additional scenes that need to be unloaded and loaded
	// Loading of Meta main hub level
	// Loading of test mini levels
	public void LoadPrimaryScene(string sceneName, GameState loadedState = GameState.Meta, float blendOutOfOldSceneTime = 0.5f, float blendIntoNewSceneTime = 0.5f)	{
		// Runs on the persistent loader, so the coroutine keeps going across the scene switch.
		StartCoroutine(LoadPrimaryScene_Internal(sceneName, loadedState, blendOutOfOldSceneTime, blendIntoNewSceneTime));
	}

	bool finishedLoading = false;
	IEnumerator LoadPrimaryScene_Internal(string sceneName, GameState loadedState, float blendOutOfOldSceneTime, float blendIntoNewSceneTime) {
		// Stays false from here until the scene is restored and the game state is set.
		finishedLoading = false;

		// Create transition scene camera
		GameObject loadingCameraObj = Instantiate(Resources.Load("Prefabs/LoadingTransitionCamera")) as GameObject;
		ScreenFadeManager transitionCamera = loadingCameraObj.GetComponent<ScreenFadeManager>();
		// Kept across the scene load so the fade covers the switch.
		DontDestroyOnLoad(transitionCamera.gameObject);
		// The fade is white. A duration of 999 holds it until StopAllScreenFade.
		ScreenFadeParms fade = new ScreenFadeParms() {
			color = Color.white,
			blendInTime = blendOutOfOldSceneTime,
			blendOutTime = 0,
			duration = 999
		};
		transitionCamera.AddScreenFade(fade);
 
		// Wait until screen is blank for fade
		
		yield return new WaitForSeconds(blendOutOfOldSceneTime);
		
		// With the same scene name, the scene stays loaded and only the save restore below runs
		// again.
		if (activeGameplayScene != sceneName) {
			loadingPrimaryScene = true;
			AsyncOperation loader = SceneManager.LoadSceneAsync(sceneName);
			while (!loader.isDone)
			{
				yield return null;
			}

			// Flag game loader saying we support this scene now
			activeGameplayScene = sceneName;
			loadingPrimaryScene = false;
		}

		EvergardenStats.RestoreStatsFromSave();

		// Apply state changes that have happened
		UnlockableWorldObject[] unlockables = FindObjectsOfType<UnlockableWorldObject>();
		foreach (UnlockableWorldObject unlockable in unlockables) {
			unlockable.RestoreFromSave();
		}
		
		// Restore executor behaviors
		ActionObjectExecutor[] executors = FindObjectsOfType<ActionObjectExecutor>();
		for(int i=0; i<executors.Length; i++) {
			executors[i].RestoreFromSave(false);
			
		}

		// Delay 2 frames to let any OnDisable/Destroies kill off and enqueue frees for IDs
		yield return null;
		yield return null;

		// Change game state before starting the scene in case it does anything to the state
		if (loadedState != GameState.Undefined) {
			GardenGame.Instance().SetGameState(loadedState);
		}

		// Wait 2 more frames since saveloaded stuff can take a few of ekk
		yield return null;
		yield return null;


		finishedLoading = true;

		// Drop fade to the old scene
		transitionCamera.StopAllScreenFade();

		// hack to get challenge name if it loads late
		if(PCTriGridUnlock.instance != null) {
			PCTriGridUnlock.instance.InitalizeChallenge();
		}

		// A saved game with turns left restarts on the board. Otherwise the record is dropped so
		// later loads don't resume it.
		if (SaveGame.currentGameRecord != null && SaveGame.currentGameRecord.m_CurrentState != null && SaveGame.currentGameRecord.m_CurrentState.turnsLeft > 0) {
			PointOfInterest_GameBoard gameBoard = FindObjectOfType<PointOfInterest_GameBoard>();
			if (gameBoard) {
				gameBoard.StartGame(SaveGame.currentGameRecord);
			}
		} else {
			SaveGame.currentGameRecord = null;
		}
		
		// This fade starts fully covered and fades out, e.g. over 0.5 s, after the held fade was
		// stopped.
		fade = new ScreenFadeParms() {
			color = Color.white,
			blendInTime = 0,
			blendOutTime = blendIntoNewSceneTime,
			duration = 0
		};
		transitionCamera.AddScreenFade(fade);
		// Waits out the fade before destroying the camera so the fade isn't cut short.
		yield return new WaitForSeconds(blendIntoNewSceneTime);

		// Destroy the old transition camera (to save some resources)
		Destroy(transitionCamera.gameObject);
	}

	/// <summary>
	/// Determines whether this instance finished loading; use GameLoader.FinishedLoading, not this!
	/// </summary>
	/// <returns><c>true</c> if this instance finished loading primary scene; otherwise, <c>false</c>.</returns>
	public bool FinishedLoading()
	{
		// Set before the final fade-out, so this reports restore completion, not the end of the
		// transition.
		return finishedLoading;
	}
}

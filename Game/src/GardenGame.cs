/*
 * Persistent game controller that owns the audio manager, the meta and powerup inventories, the
 * energy value and the current game state. Instance finds one in the scene or spawns it from a
 * Resources prefab. Awake builds the audio manager, and AllScenesLoaded must run later to load
 * inventories, enter the launch screen state and read energy from the save. SetGameState plays
 * audio cues, reports the screen and notifies subscribers, while Update handles pause toggling,
 * autosave checks and debug-build cheat keys.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;
using BoardSerialization;
using UnityEngine.Rendering.PostProcessing;
using Rewired;



public class GardenGame : MonoBehaviour {
	public delegate void GameStateChange( GameState prevState, GameState state );
  
	public TextMesh scoreTextPrefab;
	public AudioClip mPlaceItemClip;
  
  public GamePiece mDebugPrefab;
  public GameObject hintArrowPrefab;
  public GameObject hintArrow_CommitPrefab;
  public GameObject validTargetHighlightPrefab;
  public GameObject hoverHighlightPrefab;
  public GameObject patternHighlightPrefab;
  public GameObject fx_plantHarvestPrefab;
  public GameObject fx_plantGrowthPrefab;
  public GameObject fx_plantMagicGrowthPrefab;
  public GameObject fx_plantDestroyPrefab;
  public GameObject fx_InventoryAddFail;

  public GameObject fx_GemTargetHightlight;
  public GameObject fx_GemTargetHoverHighlight;
  public GameObject gemTableFilledPrefab;
  public GamePiece_Pickup pickupPrefab;
  public GemTableDragTarget dragTargetPrefab;
  
  public GameDefinition defaultGameDef;
  public Material mosaicGemCompletedMaterial;

  public GamePieceDefinition[] allMetaInventoryItemPossibilities;
  public GamePieceDefinition[] allPowerupItems;
  public GamePieceDefinition[] allGameplayPieceDefs;

  public PatternCollection patterns;
  public LineRenderer bonusLineRendererFXPrefab;

  public AudioManager audioManagerPrefab;
  [NonSerialized]
  public AudioManager audioManager;

  public event GameStateChange OnGameStateChange = delegate {}; //initialized to an empty delegate so we don't have to do null checks before calling
  public GameState mGameState = GameState.Intro;
	
  public AudioMixerGroup defaultMixerGroup;
  public AudioMixerGroup sfxMixerGroup;
  public AudioMixerGroup musicMixerGroup;

  public AudioMixer audioMixer;

  [NonSerialized]
  public Inventory metaInventory;
  public Inventory powerupInventoryPrefab;
  [NonSerialized]
  public Inventory powerupInventory;

  /// <summary>
  /// Cheat slots used by Alt+digit outside the Meta state; with five entries, the keys 5 to 9 fail
  /// the length check and do nothing.
  /// </summary>
  public GamePieceDefinition[] mDebugCheatItems = new GamePieceDefinition[ 5 ];

  public bool dailyChallengeComplete = false;

  public static string USER_DEFAULT_WORLD_DIR = "User World Directory";

  /// <summary>
  /// Cached copy of the saved energy; read in AllScenesLoaded and written through SetEnergy.
  /// </summary>
  private int fenEnergy;

  static GardenGame instance;

	public static GardenGame Instance()
	{
	     // it's always faster not to use ?? on GameObjects
		if( !instance ) {
	        // Unity's overloaded null check treats a destroyed instance as missing, so it is
	        // searched for again or recreated.
	        instance = FindObjectOfType<GardenGame>();
	
	        if( !instance ) {
	            GameObject prefab = (GameObject)Resources.Load( "Prefabs/GameState" );
	            instance = Instantiate(prefab).GetComponent<GardenGame>();
	            DontDestroyOnLoad(instance.gameObject);
	        }
	    }
	 
	    return instance;
	}

  public void Awake()
  {

    // Created in Awake so the audio manager exists before any state change calls its events.
    audioManager = Instantiate(audioManagerPrefab.gameObject).GetComponent<AudioManager>();
    DontDestroyOnLoad(audioManager.gameObject);
    audioManager.Init();
  }

  public void AllScenesLoaded()
  {
    // The meta inventory must be an Inventory component on this same object; the powerup inventory
    // is a separate instance parented under it.
    metaInventory = GetComponent<Inventory>();
    metaInventory.LoadInventory(allMetaInventoryItemPossibilities, true);

    // Entering the launch screen cleans up any board and plays main menu audio before the powerup
    // inventory exists.
    SetGameState(GameState.LaunchScreen);

    powerupInventory = Instantiate(powerupInventoryPrefab);
    powerupInventory.transform.SetParent(gameObject.transform);
    
    powerupInventory.LoadInventory(allPowerupItems, true);

		// Energy defaults to 0 when nothing is saved.
		fenEnergy = SaveGame.GetInt ("fenEnergy", 0);
  }

  public void ReloadInventories()
  {
    metaInventory.LoadInventory(allMetaInventoryItemPossibilities, true);
    powerupInventory.LoadInventory(allPowerupItems, true);
  }

	public void SetEnergy(int energy, bool updateThoughtBubble = true, bool saveEnergy = true)
    {
    fenEnergy = energy;
    // Passing saveEnergy false changes the value for this session without writing it; the thought
    // bubble is refreshed only if one exists.
    if (saveEnergy)
    {
      SaveGame.SetInt("fenEnergy", fenEnergy);
    }
    if (updateThoughtBubble && ThoughtBubble.Instance())
    {
      ThoughtBubble.Instance().UpdateText(fenEnergy.ToString());
    }
    }		

	public int GetEnergy()
	{
		return fenEnergy;
	}
		
	public void SetGameState( GameState state )
	{
    GameState prevState = mGameState;
    // Requests for the current state return early, so subscribers and analytics see no repeated
    // change.
    if(state == mGameState)
    {
      return;
    }
		switch( prevState )
		{
        case GameState.Meta:

          break;
		    case GameState.Playing:
          break;
		}
		
		switch( state )
		{
        case GameState.LaunchScreen:
          if(BoardHandler.Instance())
            {              
							BoardHandler.Instance().Cleanup();
            }
          audioManager.Event_EnteredMainMenu();
          break;
		    case GameState.Playing:
          break;
		    case GameState.GameOver:
					audioManager.Event_GameFinished();
          break;
        case GameState.Meta:
          audioManager.Event_GameFinished();
          break;
    }

    // The new state is stored before notifying, so handlers that read mGameState see the new
    // value.
    mGameState = state;
    CylelinAnalytics.SetScreen(mGameState.ToString(), "Evergarden");
    OnGameStateChange( prevState, state );
	}
  
  void Update () {
    if (Input.GetKeyDown(KeyCode.Escape))
    {
      if(mGameState == GameState.Playing || mGameState == GameState.Meta)
      {
        // The paused state is read from the time scale, so Escape flips it only while playing or
        // in the meta screen.
        if(Time.timeScale == 0)
        {
          SetPaused(false);
        }
        else
        {
          SetPaused(true);
        }
      }
    }
    CylelinAnalytics.UpdatePlaytime();
    SaveGame.CheckAutoSave(false);

    bool allowCheats = Debug.isDebugBuild;
    BoardHandler boardHandler = BoardHandler.Instance();
    GamePieceDefinition[] useItems = Instance().mDebugCheatItems;
    // In the Meta state the digit cheats pick from the meta item list instead of the debug list.
    if (Instance().mGameState == GameState.Meta)
    {
        useItems = Instance().allMetaInventoryItemPossibilities;
    }
    for (int i = 0; i < 10; ++i)
    {
        // Alt plus digit key i spawns cheat item i into the board's inventory if a board exists,
        // otherwise into the meta inventory, or into the powerup inventory during powerup
        // selection.
        if (allowCheats && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyUp(i.ToString()) && useItems.Length > i && useItems[i] != null)
        {
            Inventory useInventory = boardHandler != null ? boardHandler.inventory : metaInventory;
            if (mGameState == GameState.PregamePowerupSelect)
            {
                useInventory = powerupInventory;
            }

            useInventory.SpawnCheatItem(i);

        }
    }


    // Secret debug controls
    if(allowCheats)
    {
      // Shift+C to toggle cursor
      if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.C))
      {
        Cursor.visible = !Cursor.visible;
      }
      
      if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.S))
      {
        SaveGame.DebugPrintValues();
      }
      if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.A))
      {
          GameObject go = new GameObject("AOLDebugManager");
          go.AddComponent<AOLDebugManager>();
      }
      
      
      for (int i = (int)KeyCode.Alpha1; i <= (int)KeyCode.Alpha9; ++i)
      {
        if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown((KeyCode)i) && Input.GetKey(KeyCode.LeftAlt))
        {
          // Example: Shift+Alt+3 gives slot 3, sets the load suffix "_3" and resets the game; the
          // return skips the rest of this frame's update.
          int slot = i - (int)KeyCode.Alpha0;
          GameLoader.debugLoadSuffix = "_" + slot;
          GameLoader.DoGameReset(false, true);
          return;
        }
      } 
      
      for(int i = (int)KeyCode.Alpha1; i <= (int)KeyCode.Alpha9; ++i)
      {
        int slot = i - (int)KeyCode.Alpha0;
        // Shift plus a digit without Alt saves to the matching suffix, so Shift+4 saves under
        // "_4".
        if(Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown((KeyCode)i) && !Input.GetKey(KeyCode.LeftAlt))
        {
            SaveGame.DebugSave("_" + slot);
        }
      }

    }
    // LeftShift+RightShift to toggle cinematic camera
    if (Input.GetKeyDown(KeyCode.RightShift) && Input.GetKey(KeyCode.LeftShift))
    {
      // Unlike the keys above, this toggle is not restricted to debug builds.
      CinematicCamera.Toggle();
    }
  }

  public void SetPaused(bool paused)
  {
    Time.timeScale = paused ? 0 : 1;
    
    // Audio does not care about timescale 0, so handle pausing the gameloop here too
    UIManager.Instance().SetPaused(paused);
  }

	public GameObject GetPatternPreviewPrefab(PieceType pieceType)
	{
		GamePiece underlyingGamepiece = null;
		// Takes the first plant prefab whose type matches; a Monolith always uses the monolith
		// prefab instead.
		for (int i = 0; i < defaultGameDef.mPlantPrefabs.Length; i++)
		{
			if (defaultGameDef.mPlantPrefabs[i].mType == pieceType)
			{
				underlyingGamepiece = defaultGameDef.mPlantPrefabs[i];
				break;
			}
        
		}
		if(pieceType == PieceType.Monolith)
		{
			underlyingGamepiece = defaultGameDef.mMonolithPrefab;
		}
		if( underlyingGamepiece.pieceDefinition.patternPreviewPrefab)
		{
			return underlyingGamepiece.pieceDefinition.patternPreviewPrefab;
		}
		else
		{
			return underlyingGamepiece.gameObject;
		}
	}

    void OnApplicationFocus( bool focus )
    {
    }


    void OnApplicationPause( bool pause )
    {
    }
}

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityUIPopulatorCodeOnly;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public Transform tempObjectParent;
    [NonSerialized]
    public string[] levelNames;

    string currentPlayerMessage = "";
    Color currentPlayerMessgeColor;
    int currentPlayerMessageID = 0;
    public Camera UICamera;
    bool cinematicModeActive = false;

    public delegate void PlayerMessageChanged();

    public event PlayerMessageChanged onPlayerMessageChanged = delegate { };

    GardenGame game;
    public UIScreen_Launch screen_launch;
    public UIScreen_Playing screen_playing;
    public UIScreen_GameOver screen_GameOver;
    public UIScreen_Meta screen_meta;
    public UIScreen_MetaInventory screen_metaInventory;
    public UIScreen_TextOverlay screen_TextOverlay;
    public UIScreen_UnlockOverlay screen_UnlockOverlay;
    public UIScreen_PowerupInventory screen_Powerups;
    public UIScreen_BugReport screen_BugReport;
    public UIScreen_Pause screen_Paused;
    public UIScreen_Dialog screen_Dialog;
    public UIScreen_Leaderboard screen_Leaderboard;
    public UI_ScreenOptions screen_Options;
    public UIScreen_Upgrade screen_upgrade;
    public UIScreen_Upgrade screen_upgradeFullScreen;
    public UIScreen_PatchNotes screen_patchNotes;
    public UIScreen_Privacy screen_privacy;
    public UIScreen_GameplayModes screen_gamePlayModes;

    public string CurrentPlayerMessage
    {
        get { return currentPlayerMessage; }
    }

    public Color CurrentPlayerMessageColor
    {
        get { return currentPlayerMessgeColor; }
    }
       
    static UIManager instance = null;
    public static UIManager Instance()
    {
        if (!instance)
        {
            instance = GameObject.FindObjectOfType<UIManager>();
        }
        return instance;
    }

    public GameObject ParentUIObject()
    {
        Transform ret = transform;
        while (ret.transform.parent)
        {
            ret = ret.transform.parent;
        }

        return ret.gameObject;
    }

    void Start()
    {
        DontDestroyOnLoad(ParentUIObject());

        if (Application.isEditor)
        {
            // editor setup code. Set up a GameLoader scene and relaunch if it doesn't exist.
            GameLoader loader = GameObject.FindObjectOfType<GameLoader>();
            if (!loader)
            {
                loader = new GameObject("GameLoader").AddComponent<GameLoader>();
                loader.LoadPrimaryScene("Entry", GameState.LaunchScreen);
            }
        }

        if (GameObject.FindObjectsOfType<AudioListener>().Length > 1)
        {
            AudioListener audioListener = UICamera.GetComponent<AudioListener>();
            if (audioListener)
            {
                Destroy(audioListener);
            }
        }
    }

    public void AllScenesLoaded()
    {
        game = GardenGame.Instance();
        game.OnGameStateChange += OnGameStateChanged;
    }

    public void SetCinematicModeActive(bool active, bool hideHUD)
    {
        cinematicModeActive = active && hideHUD;
        if (active && hideHUD)
        {
            screen_playing.gameObject.SetActive(false);
            screen_meta.gameObject.SetActive(false);
        }
        else
        {
            // re-enable as if we hadn't moved to cinematic mode;
            SetActiveScreensFromState(GardenGame.Instance().mGameState);
        }
    }

    public void OnGameStateChanged(GameState oldState, GameState newState)
    {
        switch(oldState)
        {
            case GameState.LaunchScreen:
                screen_launch.gameObject.SetActive(false);
                break;
            case GameState.Playing:
                screen_playing.gameObject.SetActive(false);
                screen_gamePlayModes.gameObject.SetActive(false);
                break;
            case GameState.Meta:
                screen_meta.gameObject.SetActive(false);
                screen_gamePlayModes.gameObject.SetActive(false);
                break;
            case GameState.GameOver:
                screen_GameOver.gameObject.SetActive(false);
                break;
            case GameState.PregamePowerupSelect:
                screen_Powerups.DoFadeOut();
                break;
        }

        SetActiveScreensFromState(newState);

        switch (newState)
        {
            case GameState.PregamePowerupSelect:
                screen_playing.InitializePlayScreen();
                break;
            case GameState.Playing:
                break;
            case GameState.GameOver:
                break;
            case GameState.GameOver_WrapUp:
                screen_GameOver.gameObject.SetActive(false);
                break;
        }
    }

    void SetActiveScreensFromState(GameState state)
    {
        if (cinematicModeActive)
        {
            return;
        }

        switch (state)
        {
            case GameState.LaunchScreen:
                ActivateScreen(screen_launch.gameObject);
                break;
            case GameState.Playing:
                ActivateScreen(screen_playing.gameObject);
                screen_gamePlayModes.gameObject.SetActive(true);
                break;
            case GameState.GameOver:
                ActivateScreen(screen_GameOver.gameObject);
                break;
            case GameState.GameOver_WrapUp:
                ActivateScreen(screen_gamePlayModes.gameObject);
                break;
            case GameState.Meta:
                ActivateScreen(screen_meta.gameObject);
                screen_gamePlayModes.gameObject.SetActive(true);
                break;
            case GameState.PregamePowerupSelect:
                ActivateScreen(screen_Powerups.gameObject);
                ActivateScreen(screen_playing.gameObject);
                break;
        }
    }

    public void ActivateScreen(GameObject screen)
    {
        screen.SetActive(true);
        screen.SendMessage("NotifyActivated", SendMessageOptions.DontRequireReceiver);
    }

    public void ActivateMetaInventoryScreen()
    {
        ActivateScreen(screen_metaInventory.gameObject);
    }

    public void DeactivateMetaInventoryScreen()
    {
    }

    public static void DeleteAllChildren(GameObject o)
    {
        int objectCount = o.transform.childCount;
        for (int i = objectCount - 1; i >= 0; i--)
        {            
            Destroy(o.transform.GetChild(i).gameObject);
        }
        o.transform.DetachChildren();
    }

    public static void SetAllChildLayers(Transform t, int layer)
    {
        Transform[] childTransforms = t.GetComponentsInChildren<Transform>();
        for (int i = 0; i < childTransforms.Length; ++i)
        {
            childTransforms[i].gameObject.layer = layer;
        }
    }

    public void SetPlayerMessage(string msg, float forTime, Color overrideColor, int id = 0)
    {
        currentPlayerMessage = msg;
        currentPlayerMessgeColor = overrideColor;

        if (forTime > 0)
        {
            currentPlayerMessageID = id;
            StartCoroutine(CancelPlayerMessageAfterTime(forTime, id));
        }
        onPlayerMessageChanged();
    }   

    IEnumerator CancelPlayerMessageAfterTime(float time, int id)
    {
        yield return new WaitForSeconds(time);
        CancelPlayerMessage(id);
        onPlayerMessageChanged();
    }

    void CancelPlayerMessage(int id)
    {
        if (currentPlayerMessageID == id)
        {
            currentPlayerMessage = "";
        }       
    }

    bool AllowDebugScreen()
    {
        bool allow = false;
#if UNITY_EDITOR
        allow = true;
#else
        allow = Debug.isDebugBuild;
#endif
        return allow;

    }

    public void PressedDebugScreen()
    {
        if (AllowDebugScreen())
        {
            TurnOnDebugScreen();
        }
    }

    void TurnOnDebugScreen()
    {
        Debug.Log("TurnOnDebugScreen");
        var debugScreen = Camera.main.gameObject.GetComponent<DebugScreen>();
        if (!debugScreen)
        {
            Camera.main.gameObject.AddComponent<DebugScreen>();
        }
    }

    void Update()
    {
        // testing hack
        if (AllowDebugScreen())
        {
            if (Input.GetKeyDown(KeyCode.D))
            {
                if (Input.GetKey(KeyCode.LeftAlt))
                {
                    TurnOnDebugScreen();
                }
            }
        }
    }

    public void SetPaused(bool paused)
    {
        screen_Paused.gameObject.SetActive(paused);
    }

    public void ShowEndGameUpgradeScreen(bool showAdButton, string adText, float continueWaitTime, UIScreen_Upgrade.Location location, Action<bool> callback)
    {
        screen_upgrade.gameObject.SetActive(true);
        screen_upgrade.Init( showAdButton, adText, continueWaitTime, callback, location );
    }

    public void ShowFullScreenUpgradeScreen(bool showAdButton, string adText, float continueWaitTime, UIScreen_Upgrade.Location location, Action<bool> callback)
    {
        screen_upgradeFullScreen.gameObject.SetActive(true);
        screen_upgradeFullScreen.Init( showAdButton, adText, continueWaitTime, callback, location );
    }

    public static void CallFunctionAtEndOfFrame(Action func)
    {
        Instance().StartCoroutine(Instance().CallFunctionAtEndOfFrameInternal(func));
    }

    IEnumerator CallFunctionAtEndOfFrameInternal(Action func)
    {
        yield return new WaitForEndOfFrame();
        func();
    }

    public void TryHintArrow()
    {
        screen_playing.TryHintArrow();
    }
}

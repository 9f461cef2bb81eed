/*
 * Title screen. On enable it shows the debug-only buttons only in debug builds, shows the version
 * and fades in menu music over two seconds. It also stops the analytics play timer, pops up patch
 * notes when the saved last version differs and translated notes exist, and clears the tutorial
 * save keys. Buttons start play, skip the tutorial through a scene reload, quit, or open community
 * pages, and two input sequences trigger cheats.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityUIPopulatorCodeOnly;
using DG.Tweening;

public class UIScreen_Launch : UIScreen_Base
{
    public UI_ListPopulator levelSelectPopulator;
    GardenGame game;
    public GameObject editorOnlyButtons;
    public GameObject buildOnlyButtons;
    public GameObject slideShowPage;
    public GameObject unlockAllBtn;
    public GameObject unlockAllNodesBtn;
    public GameObject newSkipTutBN;
    public GameObject leaderboardBtn;
    public GameObject exitBtn;
    public AudioSource menuMusicSource;

    /// <summary>
    /// Static so it outlives the scene reload done by OnBTN_PlaySkipTutorial; the next launch
    /// screen's Update consumes it and starts play.
    /// </summary>
    static bool skipToPlaying = false;

    public Text versionLabel;

    // cheats

    KeyCode[] unlockAllCheat = new KeyCode[] {
        KeyCode.L, KeyCode.O, KeyCode.V, KeyCode.E 
    };

    /// <summary>
    /// Button indices that OnDoGemsCheatButton expects, in order.
    /// </summary>
    int[] gemsCheat = new int[] {
        0, 1, 3
    };


    /// <summary>
    /// Both counters hold how many entries have matched so far and go back to 0 after a wrong input
    /// or once the cheat fires.
    /// </summary>
    int unlockAllCheatProgress = 0;
    int gemsCheatProgress = 0;

    Rewired.Player rewiredPlayer;

    /// <summary>
    /// Stops repeated presses from requesting the main scene twice; cleared on every enable.
    /// </summary>
    public bool fadingToPlayMode = false;

    void OnEnable()
    {
        fadingToPlayMode = false;

        game = GardenGame.Instance();

        bool debugbuild = Debug.isDebugBuild;

        if (unlockAllBtn)
        {
            unlockAllBtn.SetActive(debugbuild);
        }

        if (unlockAllNodesBtn)
        {
            unlockAllNodesBtn.SetActive(debugbuild);
        }

        if (newSkipTutBN)
        {
            newSkipTutBN.SetActive(debugbuild);
        }

        string lang = string.Empty;

        versionLabel.text = "Version: " + GameVersion.GetVersionString() + lang;

        leaderboardBtn.SetActive(true);
        SelectDefaultButton();

        menuMusicSource.enabled = true;
        menuMusicSource.volume = 0f;
        // Killing running tweens first stops a fade-out from OnDisable, so its completion never
        // stops or disables the music that is starting now.
        menuMusicSource.DOKill();
        menuMusicSource.DOFade(1.0f, 2f);
        menuMusicSource.Play();

        CylelinAnalytics.StopPlaying();

        string lastVersion = SaveGame.GetString("LastLoadedVersion", string.Empty);

        // The popup needs both a version change and translated notes.
        if(lastVersion != GameVersion.GetVersionString() && UIManager.Instance().screen_patchNotes.HasTranslatedPatchNotes())
        {
            UIManager.Instance().screen_patchNotes.Popup();
        }

        SaveGame.ClearTutorialSaveKeys();
    }

    void OnDisable()
    {
        menuMusicSource.DOKill();
        // The source is stopped and disabled only when the two-second fade-out completes.
        menuMusicSource.DOFade(0f, 2f).OnComplete(MusicFadedOut);
    }

    void MusicFadedOut()
    {
        menuMusicSource.Stop();
        menuMusicSource.enabled = false;
    }

    public void OnBTN_Play()
    {
        if(!fadingToPlayMode)
        {
            fadingToPlayMode = true;
            GameLoader.Instance().LoadPrimaryScene(GameLoader.MAIN_SCENE_NAME, GameState.Meta);

            CylelinAnalytics.StartPlaying();
        }

    }

    public void OnBTN_Leaderboard()
    {
        UIManager.Instance().screen_Leaderboard.gameObject.SetActive(true);
    }

    public void OnBTN_PlaySkipTutorial()
    {
        // Runs at end of frame through UIManager's coroutine: reset, set tutorial keys, save, then
        // raise the static flag before the Entry scene reloads.
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            GameLoader.DoGameReset(true, false);
            SaveGame.SetTutorialSaveKeys();
            SaveGame.DoSaveNow(true);
            skipToPlaying = true;
            SceneManager.LoadScene("Entry");
        });
    }

    public void OnBTN_Meta()
    {
        game.SetGameState(GameState.Meta);
        gameObject.SetActive(false);
    }

    public void OnBTN_Exit()
    {
        CylelinAnalytics.SavePlaytime();
        SaveGame.DoSaveNow();
        Debug.Log("Quitting..");
        Application.Quit(); // does nothing in the editor

    }

    public void OnBTN_UnlockAll()
    {
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            UnlockAllCheat(false);
            unlockAllBtn.SetActive(false);
        });
    }

    public void OnBTN_UnlockAllNodes()
    {
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            UnlockAllCheat(true);
            unlockAllNodesBtn.SetActive(false);
        });
    }

    public void Update()
    {
        CheckCheatCodeInput();

        if(skipToPlaying)
        {
            skipToPlaying = false;
            OnBTN_Play();
        }
    }

    void CheckCheatCodeInput()
    {
        if(Input.anyKeyDown)
        {
            // A key that isn't the next expected one resets progress to 0, even if it matches the
            // first key, so the sequence must be typed without a mistake.
            if( Input.GetKeyDown(unlockAllCheat[unlockAllCheatProgress]))
            {
                unlockAllCheatProgress++;
            }
            else
            {
                unlockAllCheatProgress = 0;
            }

            // A full match unlocks with nodesOnly set to true.
            if(unlockAllCheatProgress == unlockAllCheat.Length)
            {
                UnlockAllCheat(true);
                unlockAllCheatProgress = 0;
            }

        }
    }

    public void OnDoGemsCheatButton(int buttonIndex)
    {
        // Same rule as the key sequence: pressing 0, 1, 3 fires the cheat, while 0, 1, 2 resets
        // it.
        if (buttonIndex == gemsCheat[gemsCheatProgress])
        {
            gemsCheatProgress++;
        }
        else
        {
            gemsCheatProgress = 0;
        }

        if (gemsCheatProgress == gemsCheat.Length)
        {
            GemsCheat();
            gemsCheatProgress = 0;
        }
    }

    void GemsCheat()
    {
        // Adds 20 to the stored count, then reloads inventories so the change takes effect.
        int redGems = SaveGame.GetInt("inv_RedTriGemPickup", 0);
        SaveGame.SetInt("inv_RedTriGemPickup", 20 + redGems);
        AudioManager.Instance().Event_MeterCountUp();

        GardenGame.Instance().ReloadInventories();
    }

    void UnlockAllCheat(bool nodesOnly)
    {
        SaveGame.UnlockAll(nodesOnly);
        AudioManager.Instance().Event_PlantWatered(Vector3.zero);
    }

    /// <summary>
    /// Each social button opens a fixed page in the system browser.
    /// </summary>
    public void OnDiscordBtn()
    {
        Application.OpenURL("https://discord.example/invite");
    }

    public void OnTwitterBtn()
    {
        Application.OpenURL("https://twitter.example/studio");
    }

    public void OnFacebookBtn()
    {
        Application.OpenURL("https://facebook.example/studio/");
    }

}

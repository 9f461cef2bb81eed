/*
 * Pause menu. Enabling it shows the Finish Garden button only in the Playing state and forces a
 * save. Its buttons resume, reset to a new game or to the main menu, finish the garden, open the
 * bug report screen, or save and quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Pause : MonoBehaviour
{
	public GameObject btn_reset;
	public GameObject btn_ExitGame;

	public GameObject btn_StartRecording;
	public GameObject btn_StartBroadcasting;

	public GameObject btn_MainMenu;

	public GameObject stopRecordingButton;
    public GameObject btn_FinishGarden;

    private string broadcastError = string.Empty;

    void Start()
	{
		btn_reset.SetActive( false );
		btn_StartRecording.SetActive( false );
		btn_StartBroadcasting.SetActive( false );
	}

    public void OnEnable()
	{
		if( GardenGame.Instance().mGameState == GameState.Playing)
		{
			btn_FinishGarden.SetActive(true);
        }
		else
		{
			btn_FinishGarden.SetActive(false);
		}

		SaveGame.DoSaveNow();
    }

    public void OnBTN_Resume()
	{
		GardenGame.Instance().SetPaused(false);
	}

	public void OnBTN_Restart()
	{
        // Unpausing and the reset both run at the end of the current frame; the main-menu path
        // differs only in the first reset flag.
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            GardenGame.Instance().SetPaused(false);
            GameLoader.DoGameReset(true, true);
        });
    }

	public void OnBTN_MainMenu()
	{
        UIManager.CallFunctionAtEndOfFrame(() =>
        {
            GardenGame.Instance().SetPaused(false);
            GameLoader.DoGameReset(false, true);
        });
    }

	public void OnBTN_FinishGarden()
	{
		// The garden is finished before the game is unpaused.
		BoardHandler.Instance().FinishGarden();
		GardenGame.Instance().SetPaused(false);
	}

	public void onBTN_BugReport()
	{
		UIManager.Instance().screen_BugReport.gameObject.SetActive(true);
	}

	public void OnBTN_Exit()
	{
		// Playtime is recorded before the final save and quit.
		CylelinAnalytics.SavePlaytime();
		SaveGame.DoSaveNow();

		Application.Quit();
	}

	public void OnBTN_Record()
	{
		
	}

	public void OnBTN_Broadcast()
	{
		
	}

	
}

/*
 * Overlay shown in play and meta states. The Cancel input pauses the game, UpdateScore sets the
 * score text, and ShowPostGame reveals a high-score panel that hides again as soon as the camera
 * moves or a camera override starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreen_GameplayModes : MonoBehaviour
{
    public Text scoreCounter;
    public Text highScoreText;
    public GameObject highscoreRoot;
    public Text newHighScore;
    public GameObject leaderboardButton;
    public GameObject stopRecordingButton;

    I2.Loc.LocalizationParamsManager localManager;

    private void OnEnable()
    {
        highscoreRoot.SetActive(false);

        // The localization parameter component is looked up on highScoreText's object so that
        // UpdateHighScore can fill its HIGHSCORE parameter.
        localManager = highScoreText.gameObject.GetComponent<I2.Loc.LocalizationParamsManager>();

        MetaWorldCamera.Instance().onCameraMoved += onCameraMoved;
        MetaWorldCamera.Instance().OnCameraOverrideStarted += onCameraOverriedStarted;

        leaderboardButton.SetActive(true);

    }

    private void Update()
    {
        if (ControlMode.GetPlayer().GetButtonDown("Cancel"))
        {
            OnBTN_Pause();
        }
    }

    public void onCameraMoved()
    {
        highscoreRoot.SetActive(false);
    }

    public void onCameraOverriedStarted(CameraOverrideInstance overrideInstance)
    {
        highscoreRoot.SetActive(false);
    }

    public void OnBTN_Pause()
    {
        GardenGame.Instance().SetPaused(true);
    }

    public void OnBTN_StopRecording()
    {
    }

    public void ShowPostGame()
    {
        highscoreRoot.SetActive(true);
    }

    public void HidePostGame()
    {
        highscoreRoot.SetActive(false);
    }

    public void UpdateScore(int seeds)
    {
        if (scoreCounter)
        {
            scoreCounter.text = seeds.ToString("n0");
        }
    }

    public void UpdateHighScore(int seeds, bool newhigh)
    {
        if (highScoreText)
        {
            if (newhigh)
            {
                newHighScore.enabled = true;
                highScoreText.enabled = false;
            }
            else
            {
                highScoreText.enabled = true;
                newHighScore.enabled = false;
                // On a new high score only the "new high score" label shows and the parameter is
                // left as it was; otherwise the number is written with group separators.
                localManager.SetParameterValue("HIGHSCORE", seeds.ToString("n0"), true);
            }
        }
    }
}

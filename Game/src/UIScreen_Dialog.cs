using UnityEngine;
using UnityEngine.UI;

public class UIScreen_Dialog : MonoBehaviour
{
    public Text mMessage;
    public GameObject mRoot;
    public GameObject mButton;

    public bool mCountdown;
    public int mSeconds;
    public float mElapsedTime;

    public delegate void ClickCallback();
    ClickCallback mCallback;

    public string mOriginalText;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The shown number is the whole seconds left, truncated. For 5 seconds with 0.3 elapsed it
        // shows 4.
        if (mCountdown)
        {
            mElapsedTime += Time.deltaTime;
            int countdown = (int)(mSeconds - mElapsedTime);
            mMessage.text = mOriginalText + " " + countdown;
        }
    }

    public void ShowDialog(string msg, string button, ClickCallback callback, int countdownSeconds)
    {
        // A countdown of 0 means a plain message with no number appended.
        mCountdown = countdownSeconds == 0 ? false : true;

        mSeconds = countdownSeconds;
        mElapsedTime = 0.0f;

        // The text without the number is kept so Update can rebuild the message each frame.
        mOriginalText = msg;

        if (mCountdown)
        {
            mMessage.text = msg + " " + countdownSeconds.ToString();
        }
        else
        {
            mMessage.text = msg;
        }

        // the new dialog's callback replaces the earlier one's
        mCallback = callback;

        // display button
        mButton.SetActive(true);
        // A null button label hides the OK button, leaving the dialog with no button of its own to
        // close it.
        if (button == null)
        {
            mButton.SetActive(false);
        }
        mRoot.SetActive(true);
    }

    public void HideDialog()
    {
        mRoot.SetActive(false);
    }

    /// <summary>
    /// Runs the callback of the dialog shown last.
    /// </summary>
    public void BTN_OK()
    {
        // perform callbacks
        if (mCallback != null)
            mCallback();
        HideDialog();
    }
}

/*
 * Gathers a bug report from form fields and refuses to send it until a title and a description are
 * filled in. It then hands the report, the screenshot flag and the chosen category to the reporter
 * component, which calls OnSendFinished when sending ends. While a send is pending the submit
 * button is disabled; the callback clears the form and re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class UIScreen_BugReport : MonoBehaviour
{
    public ITBugReporter.ITBugReporterManager reporter;
    public InputField title;
    public InputField description;
    public Toggle screenshot;
    public Dropdown category;
    public InputField email;
    public Text Message;
    public Button submit;

    protected int rewiredPlayerIndex = 0;

    void Start()
    {
        screenshot.isOn = true;
    }
    void OnEnable()
    {
        reporter.UpdateScreenShotPreview();
    }

    public void OnSubmit()
    {
        // Validation stops at the first empty required field, so only one message shows at a time;
        // email may stay empty.
        if (title.text == string.Empty)
        {
            Message.text = "Please include a title";
            return;
        }

        if (description.text == string.Empty)
        {
            Message.text = "Please include a description";
            return;
        }
        var report = new ITBugReporter.ITBugReport();
        report.Title = title.text;
        report.Description = description.text;
        report.Email = email.text;

        Message.text = "Submitting....";
        submit.enabled = false;

        // category.value indexes the dropdown's options, so the reporter receives the label of the
        // selected entry.
        reporter.OnClickSubmit(report, OnSendFinished, screenshot.isOn, category.options[category.value].text);
    }
    public void OnSendFinished()
    {
        title.text = string.Empty;
        description.text = string.Empty;
        email.text = string.Empty;
        screenshot.isOn = false;
        submit.enabled = true;
        Message.text = "Submitted!";
    }
    public void OnBack()
    {
        UIManager.Instance().screen_BugReport.gameObject.SetActive(false);
    }
}

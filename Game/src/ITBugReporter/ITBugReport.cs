namespace ITBugReporter
{
    /// <summary>
    /// One bug report: the card title, the reporter's email and the description.
    /// </summary>
    public class ITBugReport
    {
        public string Title;
        public string Description;
        public string Email;
    }
}

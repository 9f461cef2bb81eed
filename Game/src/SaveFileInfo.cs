/// <summary>
/// One entry of a save-file listing.
/// </summary>
public class SaveFileInfo
{
    public string filename;
}

/*
 * Returns the application version string from the player settings.
 */
using UnityEngine;

public class GameVersion
{
    public static string GetVersionString()
    {
        return Application.version;
    }
}

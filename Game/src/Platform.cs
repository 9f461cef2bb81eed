/*
 * Holds one process-wide platform instance. Create builds it once on a persistent object as a
 * Steam platform, initializes it and then the save system. Later Create calls return the existing
 * instance, and Get logs an error and returns null until Create has run.
 */
using UnityEngine;

public class Platform
{
    private static IPlatform thePlatform;

    public static IPlatform Get()
    {
        if (thePlatform == null)
        {
            Debug.LogError("Platform.Get() called before it was initialized!");
            return null;
        }

        return thePlatform;
    }

    public static IPlatform Create()
    {
        Debug.Log("Creating platform...");

        if (thePlatform != null)
        {
            Debug.LogWarning("Platform already created!");
            return thePlatform;
        }

        GameObject platformObj = new GameObject("Platform");

        GameObject.DontDestroyOnLoad(platformObj);
        
        thePlatform = platformObj.AddComponent<PlatformSteam>();

        if (thePlatform != null)
        {
            thePlatform.Init();
            Debug.Log("Platform initialized: " + thePlatform.GetType());
        }

        SaveGame.init();

        return thePlatform;
    }
}

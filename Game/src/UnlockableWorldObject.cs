/*
 * Records whether a world object is unlocked as a save-data flag and reads that flag back.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnlockableWorldObject : MonoBehaviour
{
    public static Dictionary<string, UnlockableWorldObject> allUnlockNodeNames = new Dictionary<string, UnlockableWorldObject>();

    [Tooltip("Set to true to unlock by default")]
    public bool unlocked;

    public virtual void Start()
    {
    }

    void OnDisable()
    {
    }

    public void SetUnlocked()
    {
        CylelinAnalytics.SendUnlock(CylelinAnalytics.UnlockType.UP, gameObject.name);
        SaveGame.SetInt(SaveKey(), 1, true);
    }

    public bool GetUnlocked()
    {
        // Only a stored 1 counts as unlocked; a missing key defaults to 0.
        return SaveGame.GetInt(SaveKey(), 0) == 1;
    }

    protected string SaveKey()
    {
        // Scene "Level1" and object "Door" of this class give "Level1UnlockableWorldObjectDoor";
        // subclasses put their own type name in the key.
        return gameObject.scene.name + GetType().ToString() + gameObject.name;
    }

    public virtual void RestoreFromSave()
    {

    }
}

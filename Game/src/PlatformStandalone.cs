/*
 * Stores saves as plain files in Unity's persistent data folder and stubs out store, stats and
 * leaderboard features. Awake sets that folder and keeps the object across scene loads, so it must
 * run before any file call. Load and Save run coroutines that do all the file work and invoke
 * their callback before the first yield, so callbacks run inside the Load or Save call itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class PlatformStandalone : MonoBehaviour, IPlatform
{
    /// <summary>
    /// Set in Awake; every file path below is this folder, a slash and the given file name.
    /// </summary>
    private string m_SaveDirectory;
    private const string SAVE_FILE_NAME = "ever_save_local.bin";

    private void Awake()
    {
        Debug.Log("Initializing Standalone Platform...");
        m_SaveDirectory = Application.persistentDataPath;
        Debug.Log("Save directory: " + m_SaveDirectory);

        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Checks the local folder only; the worldSave flag does not change the path.
    /// </summary>
    public bool CloudFileExists(string fileName, bool worldSave = false)
    {
        string saveFilePath = m_SaveDirectory + "/" + fileName;
        return File.Exists(saveFilePath);
    }

    /// <summary>
    /// Lists only files directly inside the save folder and fills in just each entry's file name; a
    /// missing folder gives an empty list.
    /// </summary>
    public List<SaveFileInfo> GetFileList()
    {
        List<SaveFileInfo> files = new List<SaveFileInfo>();

        if (Directory.Exists(m_SaveDirectory))
        {
            string[] fileNames = Directory.GetFiles(m_SaveDirectory);

            for (int i = 0; i < fileNames.Length; i++)
            {
                SaveFileInfo info = new SaveFileInfo();
                string path = fileNames[i];

                info.filename = Path.GetFileName(path);
                files.Add(info);
            }
        }

        return files;
    }

    public bool DeleteCloudFile(string fileName, bool worldSave)
    {
        string saveFilePath = m_SaveDirectory + "/" + fileName;

        // File.Delete does not throw for a file that is missing, so this returns true whether or
        // not anything was removed.
        File.Delete(saveFilePath);

        return true;
    }

    public void Load(string filename, Action<byte[], string> onComplete, bool worldSave = false)
    {
        StartCoroutine(Load_Internal(filename, onComplete, worldSave));
    }

    public IEnumerator Load_Internal(string fileName, Action<byte[], string> onComplete, bool worldSave = false)
    {
        string saveFilePath = m_SaveDirectory + "/" + fileName;

        byte[] data = null;

        // A missing file leaves data null, and the callback receives that null along with the
        // requested name.
        if (File.Exists(saveFilePath))
        {
            FileStream stream = File.OpenRead(saveFilePath);
            // The buffer is sized from the stream length so the whole file is requested in a
            // single read.
            data = new byte[stream.Length];
            stream.Read(data, 0, (int) stream.Length);
            stream.Close();
        }
        
        onComplete(data, fileName);

        yield break;
    }

    public void Save(string filename, byte[] data, Action<string> onComplete, bool worldSave = false)
    {
        StartCoroutine(Save_Internal(filename, data, onComplete, worldSave));
    }

    public void DebugSave(string filename, byte[] data, Action<string> onComplete)
    {
        // Uses the same write path as Save, into the same local folder.
        StartCoroutine(Save_Internal(filename, data, onComplete));
    }

    public IEnumerator Save_Internal(string fileName, byte[] data, Action<string> onComplete, bool worldSave = false)
    {
        string saveFilePath = m_SaveDirectory + "/" + fileName;
        
        // File.Create replaces any existing file, so each save fully overwrites the previous
        // contents.
        FileStream stream = File.Create(saveFilePath);
        stream.Write(data, 0, data.Length);
        stream.SetLength(data.Length);
        stream.Close();

        // The callback gets the full path, not the bare file name passed in.
        onComplete(saveFilePath);

        yield break;
    }

    /************************************
     * Steam platform stuff below       *
     * There won't be anyway much cause *
     * for Standalone builds to support *
     * those features                   *
     ************************************/

    public int GetActiveControllerIndex()
    {
        // A fixed controller index of 0.
        return 0;
    }

    public bool GetStat(string statName, out int stat)
    {
        // Any stat name reports success with a value of zero.
        stat = 0;

        return true;
    }

    public void DownloadScores(int startIndex, int endIndex, LeaderboardFilter filter, Action<List<Hashtable>> OnComplete, Action<string> OnFail)
    {
        // Empty.
    }

    public void Init()
    {
    }

    /// <summary>
    /// Accepts any stat without storing it.
    /// </summary>
    public bool SetStat(string statName, int stat, bool unlockAchievements)
    {
        return true;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public IEnumerator SubmitScore(long score, Action OnCompleteSubmit, Action<int> OnCalculatedRank, Action<string> OnFail)
    {
        yield break;
    }

    public bool IsLimitedDemo() { return false; }

    public void InitiateFullVersionPurchase(Action<bool, string> onComplete) 
    {
        // Reports the purchase as succeeded at once, with an empty message.
        onComplete(true, string.Empty);
    }

    public string GetFullVersionPriceString()
    {
        // A fixed price string that is not looked up from any store.
        return "$4.99";
    }
}

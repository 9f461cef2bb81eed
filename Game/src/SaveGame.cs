/*
 * Holds the persistent save as static int and string dictionaries. While the scene is a tutorial,
 * every Get and Set call uses a separate pair of tutorial dictionaries instead, and
 * CommitTutorialSaveKeys merges them back. Load gives the platform layer a callback that
 * deserializes a SaveFile through SaveFileSerializer and calls Reset on a version mismatch. Writes
 * mark the data dirty. CheckAutoSave then serializes ints, strings and currentGameRecord and
 * passes the bytes to the platform save, at most once per saveRate seconds. DoSaveNow and Reset
 * force an immediate write.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.IO;
using ProtoBuf;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class SaveGame : MonoBehaviour
{
	public static BoardSerialization.GameRecord currentGameRecord = null;

	/// <summary>
	/// This is saved under the "gameversion" key. A loaded save whose value differs is wiped by
	/// Reset.
	/// </summary>
	private static int globalSaveVersion = 3;
	private static bool initialized = false;
	private static string saveFileLocation;
	private const string SAVE_FILE_NAME = "ever_save.bin";

	static Dictionary<string, int> intValues = new Dictionary<string, int>();
	static Dictionary<string, string> stringValues = new Dictionary<string, string>();

	// tutorial values
	static Dictionary<string, int> intTutorialValues = new Dictionary<string, int>();
	static Dictionary<string, string> stringTutorialValues = new Dictionary<string, string>();

	static bool dirty = false;
	private static float lastSave;
	/// <summary>
	/// This is the minimum time, in seconds, between two writes from CheckAutoSave.
	/// </summary>
	private static float saveRate = 0.5f;

	public static bool unlockAll = false;
	public static bool unlockAllNodes = false;
	
	public static void init() {
		saveFileLocation = SaveGame.SAVE_FILE_NAME;
		// The dictionaries are replaced and reloaded until a load succeeds. initialized is only
		// set in OnLoadComplete, so a save that fails to deserialize is loaded again on the next
		// init.
		if(!initialized) {
			intValues = new Dictionary<string, int>();
			stringValues = new Dictionary<string, string>();
			Load();
		}
	}

	public static void SetString(string key, string value) {
		if(GlobalSceneState.GetInstance().IsTutorial()) {
			// Tutorial writes never set dirty, so they reach disk only after
			// CommitTutorialSaveKeys.
			stringTutorialValues[key] = value;
		}
		else {
			stringValues[key] = value;
			dirty = true;
		}
	}

	public static string GetString(string key, string defaultVal = null) {
		string retVal = defaultVal;
		if(GlobalSceneState.GetInstance().IsTutorial()) {
			if(!stringTutorialValues.TryGetValue(key, out retVal)) {
				retVal = defaultVal;
			}
		}
		else {
			if(!stringValues.TryGetValue(key, out retVal)) {
				retVal = defaultVal;
			}
		}
		return retVal;
	}

	/// <summary>
	/// With doSave false the value still changes in memory. It is written with the next save,
	/// because each save copies the whole dictionary. In tutorial mode doSave has no effect.
	/// </summary>
	public static void SetInt(string key, int val, bool doSave = true) {
		if(GlobalSceneState.GetInstance().IsTutorial()) {
			intTutorialValues[key] = val;
		}
		else {
			intValues[key] = val;
			if(doSave) {
				dirty = true;
			}
		}
	}

	/// <summary>
	/// There is no fallback between stores. For example, during a tutorial GetInt("x", 0) returns 0
	/// even if the main store holds x = 5.
	/// </summary>
	public static int GetInt(string key, int defaultVal) {
		int retVal = defaultVal;
		if(GlobalSceneState.GetInstance().IsTutorial()) {
			if(intTutorialValues.TryGetValue(key, out retVal)) {
				return retVal;
			}
		}
		else {
			if(intValues.TryGetValue(key, out retVal)) {
				return retVal;
			}
		}
		return defaultVal;
	}

	public static void SetDirty() {
		dirty = true;
	}

	public struct SaveIntPair {
		public string key;
		public int value;
	}

	public struct SaveStringPair {
		public string key;
		public string value;
	}

	/// <summary>
	/// This reads only the main store, even during a tutorial. retValue is overwritten whenever the
	/// key exists, including with -99999, and it is left untouched for a missing key.
	/// </summary>
	public static bool TryGetInt(string key, ref int retValue) {
		int value = 0;
		if (intValues.TryGetValue(key, out value)) {
			retValue = value;
		}
		// A missing key or a stored -99999 returns false.
		if (intValues.ContainsKey(key) && value != -99999) {
			retValue = value;
			return true;
		}
		return false;
	}

	public static void Load()
    {
		Platform.Get().Load(saveFileLocation, OnLoadComplete, false);
	}

    private static void OnLoadComplete(byte[] data, string filename)
    {
        SaveFile saveData = new SaveFile();

        // Null or empty data is treated as a brand-new player. That path writes the current
        // version key and sends the Start_New_Game analytics event.
        if (data != null && data.Length > 0)
        {
            MemoryStream stream = new MemoryStream(data);
            stream.SetLength(data.Length);

            try
            {
                var deserializer = new SaveFileSerializer();
                deserializer.Deserialize(stream, saveData, typeof(SaveFile));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("Deserialize Exception when reading " + filename + "!! " + e.ToString());
                // Whatever was partly read is dropped, and the save is not marked initialized.
                stream.Close();
                return;
            }
            stream.Close();
            
            if (saveData.intValues != null)
                intValues = saveData.intValues;
            if (saveData.stringValues != null)
                stringValues = saveData.stringValues;
            // Assigned before the version check, so a mismatched save's Reset drops its board record.
            currentGameRecord = saveData.boardState;

            // A save without this key defaults to the current version and is kept. A stored 2
            // against globalSaveVersion 3 triggers Reset.
            int gameVersion = GetInt("gameversion", globalSaveVersion);
            if (gameVersion != globalSaveVersion)
            {
                Debug.Log("VERSION MISMATCH RESETTING SAVE");
                Reset();
            }
            Debug.Log("Successfully loaded. Save game entries: " + (intValues.Count + stringValues.Count));
        }
        else
        {
            SetInt("gameversion", globalSaveVersion);

            // Send analytics event indicating user started a new game
            Dictionary<string, object> parms = new Dictionary<string, object>();
            parms.Add("version", GameVersion.GetVersionString());
            Analytics.CustomEvent("Start_New_Game", parms);
            Analytics.FlushEvents();
        }
        initialized = true;
    }

    public static void ClearTutorialSaveKeys()
	{
		intTutorialValues.Clear();
		stringTutorialValues.Clear();
	}

	public static void CommitTutorialSaveKeys()
	{
		foreach (string key in intTutorialValues.Keys)
		{
			// Tutorial values replace main values that have the same key. The tutorial
			// dictionaries are only cleared after both loops finish.
			intValues[key] = intTutorialValues[key];
		}

		foreach (string key in stringTutorialValues.Keys)
		{
			stringValues[key] = stringTutorialValues[key];
		}

		ClearTutorialSaveKeys();
		dirty = true;
	}

	public static void DoSaveNow(bool overrideTutorialCheck = false)
	{
		dirty = true;
		// Time.time is never negative, so a lastSave of -1 makes the rate check pass at once. The
		// override allows Reset to write even during a tutorial.
		lastSave = -1f;
		CheckAutoSave(overrideTutorialCheck);
	}

    public static void CheckAutoSave(bool overrideTutorialCheck = false)
    {
        if(GlobalSceneState.GetInstance().IsTutorial() && !overrideTutorialCheck) {
			return;
		}
        // For example, if data turns dirty at 10.2 and lastSave is 10.0, nothing is written until
        // Time.time reaches 10.5.
        if (dirty && (Time.time - lastSave) >= saveRate)
        {
            SaveFile saveData = new SaveFile();

            foreach (string key in intValues.Keys)
            {
                saveData.intValues[key] = intValues[key];
            }

            foreach (string key in stringValues.Keys)
            {
                saveData.stringValues[key] = stringValues[key];
            }

			// The board record is left out while in a tutorial, even when the tutorial check is
			// overridden.
			if (currentGameRecord != null && !GlobalSceneState.GetInstance().IsTutorial())
			{
				saveData.boardState = currentGameRecord;
			}

			try
            {
                MemoryStream ms = new MemoryStream();

                var serializer = new SaveFileSerializer();
                serializer.Serialize(ms, saveData);

                ms.SetLength(ms.Position);

                byte[] bytes = ms.ToArray();
                Platform.Get().Save(saveFileLocation, bytes, OnSaveComplete);
                // Only a save that went through clears dirty; a failed one is tried again.
                dirty = false;
            }
            catch (System.Exception e)
            {
                Debug.LogError("DoSaveLocal Exception: " + e.Message);
            }

            // This updates even when serializing threw, so the retry waits another saveRate.
            lastSave = Time.time;
		}
	}

    public static void DebugLoad(string fileSuffix)
    {
        // This reads the named file from persistentDataPath and runs it through OnLoadComplete,
        // which replaces the in-memory values.
        string debugSaveFilePath = Application.persistentDataPath + "/debug_save" + fileSuffix + ".bin";
        FileStream file = File.OpenRead(debugSaveFilePath);
        byte[] bytes = new byte[file.Length];
        file.Read(bytes, 0, (int)file.Length);
        file.Close();

        OnLoadComplete(bytes, debugSaveFilePath);
    }

    public static void DebugSave(string fileSuffix)
	{
		// Only ints and strings are written here. currentGameRecord is not included.
		SaveFile saveData = new SaveFile();

		foreach (string key in intValues.Keys)
		{
			saveData.intValues[key] = intValues[key];
		}

		foreach (string key in stringValues.Keys)
		{
			saveData.stringValues[key] = stringValues[key];
		}
        
        string debugSaveFilePath = Application.persistentDataPath + "/debug_save" + fileSuffix + ".bin";

		try
		{
			MemoryStream ms = new MemoryStream();

			var serializer = new SaveFileSerializer();
			serializer.Serialize(ms, saveData);

			ms.SetLength(ms.Position);
			Debug.Log("STREAM LEGTH: " + ms.Length + " BUFFER LENGTH " + ms.ToArray().Length);

			byte[] bytes = ms.ToArray();
            
            FileStream file = File.Create(debugSaveFilePath);
            file.Write(bytes, 0, bytes.Length);
            file.SetLength(bytes.Length);
            file.Close();

            ms.Close();
		}
		catch (System.Exception e)
		{
			Debug.LogError("DoSaveLocal Exception: " + e.Message);
		}
	}

	private static void OnSaveComplete(string filename)
	{
		if(Debug.isDebugBuild) {
			Debug.Log("Save complete " + filename);
		}
	}

	public static void SetTutorialSaveKeys()
	{
        // Writes a fixed set of int keys. Most are set to 1, while numRoundsStarted and
        // inv_RedTriGemPickup are 3 and fenEnergy is 30000. During a tutorial these go to the
        // tutorial dictionaries.
        SetInt("World1PlanterCollectionUnlockIntroUnlock_AOE", 1);
        SetInt("World1IntroUnlock_AOE-1", 1);

        SetInt("numRoundsStarted", 3);
        SetInt("inv_RedTriGemPickup", 3);
        SetInt("board1Tut1a", 1);
        SetInt("board1Tut1b", 1);
        SetInt("board1Tut1c", 1);
        SetInt("board1Tut2", 1);
        SetInt("board1Tut3", 1);
        SetInt("finishedTutorial", 1);

        SetInt("World1TutorialTakedown_AOE-1", 1);
        SetInt("introComplete", 1);
        SetInt("World1IntroSetup_AOE-1", 1);
        SetInt("World1TutorialSetup_AOE-1", 1);
        SetInt("World1Board1_FenEnergy_AOE-1", 1);
        SetInt("World1Board1_Unlock_AOE-1", 1);

        SetInt("guideCreature", 1);
        SetInt("World1PlanterCollectionUnlockIntroUnlock_AOE0gems", 1);

        // For new (tutorial) navNode size
        SetInt("World1NavNode_PathA(1)", 1);
        SetInt("fenEnergy", 30000);
        SetInt("patternHinted", 1);
    }

	public static void UnlockAll(bool navNodesOnly)
	{
		// Reset also clears unlockAll and unlockAllNodes, so both flags are set only after it,
		// further down.
		Reset();

		// auto unlock everything
		NavNode[] navNodes = FindObjectsOfType<NavNode>();
		for (int i = 0; i < navNodes.Length; ++i)
		{
			navNodes[i].DoUnlock(true);
		}

		SetTutorialSaveKeys();

		GardenGame gardengame = GardenGame.Instance();
		if (gardengame) {
			for (int i = 0; i < gardengame.allPowerupItems.Length; ++i) {
				// Each power-up is added only if none is owned, giving at most one new copy of
				// each.
				if(!gardengame.powerupInventory.HasAtLeastOne(gardengame.allPowerupItems[i])) {
					gardengame.powerupInventory.TryAddItem(gardengame.allPowerupItems[i], Vector3.zero, true);
				}
			}
		}

		unlockAll = !navNodesOnly;
		unlockAllNodes = true;
		if (gardengame) {
			gardengame.ReloadInventories();
		}
	}

	public static void Reset()
	{
		unlockAll = false;
		unlockAllNodes = false;
		// Only the main dictionaries are cleared, and the tutorial ones are left as they are. The
		// cloud copy is deleted before three keys are re-seeded and written at once through
		// DoSaveNow(true).
		intValues.Clear();
		stringValues.Clear();
		Platform.Get().DeleteCloudFile(saveFileLocation);

		SetInt("gameversion", globalSaveVersion);
		SetString("LastLoadedVersion", GameVersion.GetVersionString());
        SetInt("PrivacyPolicy", 1);

        currentGameRecord = null;
		
		DoSaveNow(true);
	}

	public static void DebugPrintValues()
	{
		Debug.Log("int values: ");
		foreach (KeyValuePair<string, int> pair in intValues)
		{
			Debug.Log(pair.Key + ":" + pair.Value);
		}

		Debug.Log("string vlaues: ");
		foreach (KeyValuePair<string, string> pair in stringValues)
		{
			Debug.Log(pair.Key + ":" + pair.Value);
		}
	}
}

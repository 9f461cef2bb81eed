/*
 * Sends gameplay analytics to Unity Analytics and, once Firebase has started, mirrors some events
 * to Firebase Analytics. All state is static. A Firebase-ready flag gates every Firebase call. A
 * playtime counter advances through UpdatePlaytime between StartPlaying and StopPlaying and is
 * persisted through SaveGame. A table of per-round totals must be set up by InitCumulativeStats
 * before a round, filled during play, completed by EndRound, and then reported by
 * SendAndClearRoundTotal.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using Firebase;
using Firebase.Analytics;

public class CylelinAnalytics : MonoBehaviour
{
    /// <summary>
    /// Per-round totals keyed by stat name. Only keys added by InitCumulativeStats can be set or
    /// added to; any other key is logged and dropped.
    /// </summary>
    static Dictionary<string,double> roundTotals = new Dictionary<string,double>();
    public const string ROUND_END = "NewRoundEnd";
    public const string ROUND_TIME = "RoundTIME";

    public enum UnlockType
    {
        UN,
        UP,
        UI,
        GE,
        PU
    }

    /// <summary>
    /// Becomes true only after Firebase dependencies resolve. Every Firebase call here checks it,
    /// so earlier events reach only Unity Analytics.
    /// </summary>
    public static bool mFirebaseInitalized = false;

    static float roundStartTime;


    static GameSpecificStats gameStats;


    /// <summary>
    /// Accumulated play time in seconds, kept as a float in memory but saved as a truncated int, so
    /// 125.9 s is stored as 125.
    /// </summary>
    static float playtimeSeconds;
    static float startPlayTime;
    static bool playing;

    public static void InitFirebaseAnalytics()
    {
        // The dependency check runs asynchronously, so the flag stays false until this
        // continuation finishes.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            var dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                // Firebase Unity SDK is not safe to use here.
            }
        });
    }

    static void InitializeFirebase()
    {
        Debug.Log("Enabling data collection.");
        Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);
        // Sessions need at least 10 seconds to count, and a session times out after 30 minutes of
        // inactivity.
        System.TimeSpan t = new System.TimeSpan(0, 0, 10);
        FirebaseAnalytics.SetMinimumSessionDuration(t);
        t = new System.TimeSpan(0, 30, 0);
        FirebaseAnalytics.SetSessionTimeoutDuration(t);
        // Set last so no Firebase call runs before the session settings above are applied.
        mFirebaseInitalized = true;
    }

    public static void SetScreen(string screenName, string className)
    {
        if (!mFirebaseInitalized)
            return;
        Firebase.Analytics.FirebaseAnalytics.SetCurrentScreen(screenName, className);
    }

    public static void LogEvent(string name)
    {
        if (!mFirebaseInitalized)
            return;
        Firebase.Analytics.FirebaseAnalytics.LogEvent(name);
    }
    public static void UpdatePlaytime()
    {
        if (playing)
        {
            // Time.deltaTime is the last frame's duration, so this must be called once per frame
            // to count real play time.
            playtimeSeconds += Time.deltaTime;
        }
    }

    public static void StartPlaying()
    {
        // Resumes from the saved total rather than zero, so playtime accumulates across sessions.
        playtimeSeconds = SaveGame.GetInt("playtimeSeconds", 0);
        playing = true;
    }

    public static void StopPlaying()
    {
        playing = false;
    }

    public static void ResetPlaytime()
    {
        SaveGame.SetInt("playtimeSeconds", 0, true);
        playtimeSeconds = 0;
        startPlayTime = Time.time;
    }

    public static void SavePlaytime()
    {
        SaveGame.SetInt("playtimeSeconds", (int)playtimeSeconds, true);
    }

    public static void Disable()
    {
        Analytics.enabled = false;
        Analytics.deviceStatsEnabled = false;
    }

    public static void Enable()
    {
        Analytics.enabled = true;
        Analytics.deviceStatsEnabled = true;

        if (Application.isEditor)
        {
            Analytics.SetUserId("Editor");
        }
    }

    public static void StartNewGame()
    {
        Dictionary<string,object> jdict = new  Dictionary<string, object>();
        jdict.Add("version", GameVersion.GetVersionString());
        Analytics.CustomEvent("Start_New_Game", jdict);
        // Flushing sends the start event right away instead of waiting for the next batch.
        Analytics.FlushEvents();
        if (mFirebaseInitalized)
            FirebaseAnalytics.LogEvent("Start_New_Game", "version", GameVersion.GetVersionString());
    }

    public static void SetGameSpecificStats(GameSpecificStats statInstance)
    {
        gameStats = statInstance;
    }

    public static void PurchasedFullGame(UIScreen_Upgrade.Location location)
    {
        Dictionary<string, object> jdict = new Dictionary<string, object>();
        // Saves first so the stored playtime matches the minutes reported; for example, 390 s
        // reports 6.5 minutes.
        SavePlaytime();
        jdict.Add("Location", location.ToString());
        jdict.Add("playtime_minutes", playtimeSeconds / 60f);
        
        Analytics.CustomEvent("purchase_full_game", jdict);
    }

    public static void WatchedAd(UIScreen_Upgrade.Location location)
    {
        Dictionary<string, object> jdict = new Dictionary<string, object>();
        SavePlaytime();
        jdict.Add("Location", location.ToString());
        jdict.Add("playtime_minutes", playtimeSeconds / 60f);

        Analytics.CustomEvent("Watch_Ad", jdict);
    }

    public static void SendUnlock(UnlockType type,string unlocked)
    {
        Dictionary<string, object> jdict = new Dictionary<string, object>();
        SavePlaytime();
        jdict.Add("playtime_minutes", playtimeSeconds / 60f);
        // The event name joins the enum name and the item, e.g. UN_ followed by the unlocked name.
        Analytics.CustomEvent(type + "_" + unlocked, jdict);

        if (mFirebaseInitalized)
        {
            // Firebase gets a cleaned name: "Gem (Blue)" becomes "Gem _Blue_", then loses its
            // space to give "Gem_Blue_", so PU yields PU_Gem_Blue_.
            string cleanName = unlocked.Replace("(", "_");
            cleanName = cleanName.Replace(")", "_");
            cleanName = cleanName.Replace(" ", string.Empty);
            
            FirebaseAnalytics.LogEvent(type + "_" + cleanName, "playtime_minutes", playtimeSeconds / 60.0);
        }
    }

    public static void SetRoundTotal(string key,double value)
    {
        Debug.Log("Set Round Total "+key+"_total");

        // Only overwrites keys registered by InitCumulativeStats; EndRound depends on RoundTIME
        // being present.
        if (!roundTotals.ContainsKey(key))
            Debug.Log("Stat " + key + " Not found! Not logged!");
        else
            roundTotals[key] = value;
    }

    public static void InitCumulativeStats()
    {
        // Clearing before re-adding resets every total to 0, and Dictionary.Add would throw on the
        // duplicate keys without it.
        roundTotals.Clear();
        roundTotals.Add("TotalArmadillos", 0);
        roundTotals.Add("PatternsMade", 0);
        roundTotals.Add("TotalRabbits", 0);
        roundTotals.Add("Score", 0);
        roundTotals.Add("Gems", 0);
        roundTotals.Add("TotalMonoliths", 0);
        roundTotals.Add("L2MonolithsCreated", 0);
        roundTotals.Add("L3MonolithsCreated", 0);
        roundTotals.Add("TurnsTaken", 0);
        roundTotals.Add("MovesMade", 0);
        roundTotals.Add(ROUND_TIME, 0);
    }

    public static void AddToCumulativeStat(string key,float value)
    {
        double currentTotal;
        if(roundTotals.TryGetValue(key,out currentTotal))
        {
            // The sum is computed in float before being stored as a double, so large totals lose
            // precision.
            roundTotals[key] = (float)currentTotal + value;
        }
        else
        {
            Debug.Log("Stat " + key + " Not found! Not logged!");
        }
    }

    public static void SendAndClearRoundTotal()
    {
        Debug.Log("Sending end of round stats");
        SavePlaytime();
        Dictionary<string, object> jdict = new Dictionary<string, object>();
        // The array is sized to the key count and filled in the same pass as jdict, so both carry
        // the same values.
        Parameter[] parameters = new Parameter[roundTotals.Count];

        int i=0;
        foreach (string key in roundTotals.Keys)
        {
            jdict.Add(key, roundTotals[key]);
            // Firebase parameter names are lowercased, e.g. TotalRabbits becomes totalrabbits and
            // RoundTIME becomes roundtime.
            parameters[i] = new Parameter(key.ToLower(), roundTotals[key]);
            i++;
        }

        AnalyticsResult result = Analytics.CustomEvent(ROUND_END, jdict);
        Debug.Log("Custom Event: " + result);
        Analytics.FlushEvents();
        if(mFirebaseInitalized)
        {
            // Firebase receives the totals as a post-score event rather than under ROUND_END.
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, parameters);
        }
    }

 

    public static void StartRound()
    {
        // Real time since startup is unaffected by Time.timeScale, so time-scale pauses still
        // count toward the round.
        roundStartTime = Time.realtimeSinceStartup;
    }

    public static void EndRound()
    {

        float endTime = Time.realtimeSinceStartup;
        // Elapsed seconds: a start of 12.0 and an end of 95.5 store 83.5. Requires StartRound
        // first and InitCumulativeStats so the key exists.
        SetRoundTotal(ROUND_TIME, endTime - roundStartTime);



    }
}

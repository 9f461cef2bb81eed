using System;
using System.Collections;
using System.Collections.Generic;
using Steamworks;
using UnityEngine;

/// <summary>
/// The Steam platform: saves in Steam remote storage, the score table on the Steam leaderboard,
/// the full version from the Steam store. Loads and saves answer at once (options are read right
/// after Platform.Create); scores and purchases answer on the next frame.
/// </summary>
public class PlatformSteam : MonoBehaviour, IPlatform
{
    public void Init()
    {
        Debug.Log("Initializing Steam Platform... user: " + SteamStandIn.UserName + ", owned: " + SteamStandIn.IsAppOwned());
    }

    /// <summary>
    /// worldSave is ignored: every file lives in the same remote storage.
    /// </summary>
    public void Load(string filename, Action<byte[], string> onComplete, bool worldSave = false)
    {
        // A missing file gives null data, which SaveGame treats as a new game.
        onComplete(SteamStandIn.FileRead(filename), filename);
    }

    public void Save(string filename, byte[] data, Action<string> onComplete, bool worldSave = false)
    {
        SteamStandIn.FileWrite(filename, data);
        onComplete(filename);
    }

    public bool DeleteCloudFile(string fileName, bool worldSave = false)
    {
        return SteamStandIn.FileDelete(fileName);
    }

    /// <summary>
    /// Me gives the rows from the local player's own down (so the first row is theirs), as many
    /// as the range asks for; none when they have no score.
    /// </summary>
    public void DownloadScores(int startIndex, int endIndex, LeaderboardFilter filter, Action<List<Hashtable>> OnComplete, Action<string> OnFail)
    {
        List<Hashtable> rows = new List<Hashtable>();
        string error = null;
        try
        {
            List<LeaderboardEntry> entries = filter == LeaderboardFilter.Me
                ? SteamStandIn.DownloadAroundUser(0, endIndex - startIndex)
                : SteamStandIn.DownloadGlobal(startIndex, endIndex);

            foreach (LeaderboardEntry e in entries)
            {
                Hashtable h = new Hashtable();
                h["rank"] = e.rank;
                h["ranklabel"] = e.rank.ToString();
                h["username"] = e.name;
                h["score"] = e.score.ToString("n0");
                rows.Add(h);
            }
        }
        catch (Exception e)
        {
            error = "Leaderboard download failed: " + e.Message;
        }

        StartCoroutine(NextFrame(() =>
        {
            if (error != null) OnFail(error);
            else OnComplete(rows);
        }));
    }

    /// <summary>
    /// Keeps the user's best score on the leaderboard, on the next frame; the rank is the user's
    /// place after it.
    /// </summary>
    public IEnumerator SubmitScore(long score, Action OnCompleteSubmit, Action<int> OnCalculatedRank, Action<string> OnFail)
    {
        yield return null;
        int rank;
        try
        {
            SteamStandIn.AddLeaderboardEntry(SteamStandIn.UserName, score);
            rank = SteamStandIn.GetLeaderboard().Find(e => e.name == SteamStandIn.UserName).rank;
        }
        catch (Exception e)
        {
            OnFail("Leaderboard upload failed: " + e.Message);
            yield break;
        }
        OnCompleteSubmit();
        OnCalculatedRank(rank);
    }

    public bool IsLimitedDemo()
    {
        return !SteamStandIn.IsAppOwned();
    }

    public void InitiateFullVersionPurchase(Action<bool, string> onComplete)
    {
        string error;
        bool bought = SteamStandIn.Purchase(out error);
        StartCoroutine(NextFrame(() => onComplete(bought, bought ? string.Empty : error)));
    }

    public string GetFullVersionPriceString()
    {
        return SteamStandIn.GetPriceString();
    }

    private IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }
}

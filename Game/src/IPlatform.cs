using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The platform services behind Platform.Get(): save files, the score table and the full-version
/// purchase.
/// </summary>
public interface IPlatform
{
    void Init();

    /// <summary>
    /// Calls onComplete(data, filename); data is null when the file does not exist.
    /// </summary>
    void Load(string filename, Action<byte[], string> onComplete, bool worldSave = false);

    void Save(string filename, byte[] data, Action<string> onComplete, bool worldSave = false);

    bool DeleteCloudFile(string fileName, bool worldSave = false);

    /// <summary>
    /// Rows startIndex..endIndex (ranks from 1), each a Hashtable with "rank" (int), "ranklabel",
    /// "username" and "score" (strings).
    /// </summary>
    void DownloadScores(int startIndex, int endIndex, LeaderboardFilter filter, Action<List<Hashtable>> OnComplete, Action<string> OnFail);

    /// <summary>
    /// A coroutine that submits the round's score: OnCompleteSubmit, then OnCalculatedRank with
    /// the player's rank, or OnFail with the error.
    /// </summary>
    IEnumerator SubmitScore(long score, Action OnCompleteSubmit, Action<int> OnCalculatedRank, Action<string> OnFail);

    bool IsLimitedDemo();

    void InitiateFullVersionPurchase(Action<bool, string> onComplete);

    string GetFullVersionPriceString();
}

using System;
using Ads;

/// <summary>
/// Shows video ads; the callback receives (true, "") once an ad has finished, or (false, error).
/// </summary>
public static class AdManager
{
    public static string unskippable = "rewardedVideo";

    public static void ShowAd(string placement, Action<bool, string> onFinished)
    {
        AdService.Show(placement, onFinished);
    }
}

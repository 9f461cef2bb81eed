/// <summary>
/// This game's stats: daily mosaics solved and the creature achievements.
/// </summary>
public class EvergardenStats : GameSpecificStats
{
    /// <summary>
    /// These two lists are passed to Restore by RestoreStatsFromSave, so a stat or achievement that
    /// is not named here is not part of that call.
    /// </summary>
    static readonly string[] statNames = { "DailyMosaics" };
    static readonly string[] achievementIds = { "WingedArmadillo", "RemovePestFriendship" };

    /// <summary>
    /// Analytics name of each piece, indexed by (int)PieceType.
    /// </summary>
    public static string[] pieceNames = {
        "TotalUnspecified", "TotalEmpty", "TotalDirt", "TotalWater", "TotalRocks", "TotalRollingStones",
        "TotalMonoliths", "TotalRabbitHoles", "TotalGriefers", "TotalBulbSeedlings", "TotalMetaPlants",
        "TotalMetaBulbs", "TotalMetaCacti", "TotalMetaDirt", "TotalRedGems", "TotalBlueGems", "TotalYellowGems"
    };

    /// <summary>
    /// One shared instance, created when the class loads. Every static method below forwards to it,
    /// so callers never construct their own.
    /// </summary>
    static EvergardenStats instance = new EvergardenStats();

    public static EvergardenStats Instance()
    {
        return instance;
    }

    /// <summary>
    /// Name and delta go unchanged to the inherited AddToStat. The name is not checked against
    /// statNames here.
    /// </summary>
    public static void UpdateStat(string name, int delta)
    {
        instance.AddToStat(name, delta);
    }

    public static void UnlockAchievement(string id)
    {
        instance.Unlock(id);
    }

    public static void RestoreStatsFromSave()
    {
        instance.Restore(statNames, achievementIds);
    }
}

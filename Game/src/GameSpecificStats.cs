using System.Collections.Generic;

/// <summary>
/// A game's persistent stat counters and achievements, kept in SaveGame ints
/// ("stat_" + name, "achievement_" + id). CylelinAnalytics holds the game's instance.
/// </summary>
public class GameSpecificStats
{
    protected Dictionary<string, int> stats = new Dictionary<string, int>();
    protected HashSet<string> achievements = new HashSet<string>();

    protected void AddToStat(string name, int delta)
    {
        int value;
        stats.TryGetValue(name, out value);
        stats[name] = value + delta;
        SaveGame.SetInt("stat_" + name, value + delta);
    }

    // An achievement unlocks and is saved only once.
    protected void Unlock(string id)
    {
        if (achievements.Add(id))
        {
            UnityEngine.Debug.Log("Achievement unlocked: " + id);
            SaveGame.SetInt("achievement_" + id, 1);
        }
    }

    // Reloads the named stats and achievements from the current save.
    protected void Restore(string[] statNames, string[] achievementIds)
    {
        stats.Clear();
        achievements.Clear();
        foreach (string name in statNames)
        {
            stats[name] = SaveGame.GetInt("stat_" + name, 0);
        }
        foreach (string id in achievementIds)
        {
            if (SaveGame.GetInt("achievement_" + id, 0) == 1)
            {
                achievements.Add(id);
            }
        }
    }
}

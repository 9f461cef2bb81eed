/// <summary>
/// World: the global table by rank. Me: the rows starting at the local player's own.
/// </summary>
public enum LeaderboardFilter
{
    World,
    Me
}

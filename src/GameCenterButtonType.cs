/// <summary>
/// Enumerates button kinds: none, leaderboard, achievements, and a test value.
/// </summary>
public enum GameCenterButtonType
{
    None,
    Leaderboard,
    Achievements,
    Test
}

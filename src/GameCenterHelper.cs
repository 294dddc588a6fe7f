/// <summary>
/// Game Center access. A desktop build has no Game Center, so Instance stays null.
/// </summary>
public class GameCenterHelper
{
    public static GameCenterHelper Instance { get; private set; }
}

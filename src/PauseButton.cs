using UnityEngine;

/// <summary>
/// Opens the pause menu on release, or closes it when the game is paused.
/// </summary>
public class PauseButton : MonoBehaviour
{
    private float? startTime = null;
    public GameObject MainMenuObject;
    private GameWorldView gameWorld;
    public GameObject PauseHoldText;

    void Start()
    {
        gameWorld = GameWorldView.GameWorldStatic;
    }

    void OnClick(OnClickInfo info)
    {
        info.Consumed = true;
    }

    void OnUp(OnUpInfo info)
    {
        if (gameWorld.IsPaused)
            gameWorld.ShowPauseMenu(false);
        else
            gameWorld.ShowMenu();
    }
}

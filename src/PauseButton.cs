using UnityEngine;

/// <summary>
/// Declares pause state fields only.
/// </summary>
public class PauseButton : MonoBehaviour
{
    private float? startTime = null;
    public GameObject MainMenuObject;
    private GameWorldView gameWorld;
    public GameObject PauseHoldText;
}

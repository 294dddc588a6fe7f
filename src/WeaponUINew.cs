using UnityEngine;

/// <summary>
/// The weapon display of a player ship; hidden for good when the ship sinks.
/// </summary>
public class WeaponUINew : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }
}

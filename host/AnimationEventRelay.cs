using UnityEngine;

/// <summary>
/// Scene plumbing of the host: sits beside an Animation whose clip events are meant for a script on the
/// parent object (the ship's "sinking" clip on ImageParent); each event calls Relay with the method's name,
/// which is sent on to the parent.
/// </summary>
public class AnimationEventRelay : MonoBehaviour
{
    void Relay(string methodName)
    {
        transform.parent.SendMessage(methodName);
    }
}

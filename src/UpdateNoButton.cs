/*
 * Forwards a click to UpdateAvailableParent.NoPressed and consumes it.
 */
using UnityEngine;

public class UpdateNoButton : MonoBehaviour
{
    public UpdateAvailableParent parent;

    private void OnClick(OnClickInfo info)
    {
        this.parent.NoPressed();
        info.Consumed = true;
    }
}

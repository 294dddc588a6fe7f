/*
 * Forwards a click to UpdateAvailableParent.YesPressed and consumes it.
 */
using UnityEngine;

public class UpdateYesButton : MonoBehaviour
{
    public UpdateAvailableParent parent;

    private void OnClick(OnClickInfo info)
    {
        this.parent.YesPressed();
        info.Consumed = true;
    }
}

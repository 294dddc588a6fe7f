/*
 * On release, validates the key typed into the linked key screen; clicks are marked consumed.
 */
using UnityEngine;

public class CDKeyValidateButton : MonoBehaviour {

    public CDKeyScreen screen;

    void OnClick(OnClickInfo info)
    {
        info.Consumed = true;
    }

    void OnUp()
    {
        screen.Validate();
    }
}

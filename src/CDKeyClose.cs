/*
 * Marks clicks as consumed and, on release, closes the linked key-entry screen.
 */
using UnityEngine;

public class CDKeyClose : MonoBehaviour {

    public CDKeyScreen screen;
    void OnClick(OnClickInfo info)
    {
        info.Consumed = true;
    }

    void OnUp()
    {
        screen.Close();
    }
}

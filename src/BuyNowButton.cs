/*
 * On click, shows the key-entry screen at its map position.
 */
using UnityEngine;

public class BuyNowButton : MonoBehaviour {

    public CDKeyScreen cdkeyScreen;

    void OnClick(OnClickInfo info)
    {
        cdkeyScreen.ShowAtMap();
    }
}

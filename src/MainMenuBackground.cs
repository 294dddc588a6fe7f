/*
 * Reports background clicks to ShipInfo and marks them consumed.
 */
using UnityEngine;

public class MainMenuBackground : MonoBehaviour {

    public ShipInfo ShipInfo;

    void OnClick(OnClickInfo info)
    {
        this.ShipInfo.BackgroundClicked();

        info.Consumed = true;
    }
}

/*
 * Forwards a click to ShipInfo.CancelClicked, marks the click consumed and plays the ship-select
 * sound.
 */
using UnityEngine;

public class ShipInfoCancelButton : MonoBehaviour
{
    public ShipInfo ShipInfo;
    private MainMenuAudioHelper audioHelper;

    private void Start()
    {
        audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
    }


    void OnClick(OnClickInfo info)
    {
        this.ShipInfo.CancelClicked();
        info.Consumed = true;
        this.audioHelper.PlayClip(MainMenuClip.ShipSelectOk);
    }
}

/*
 * On click, closes the medals screen, marks the click consumed and plays the ship-select
 * confirmation clip through the audio helper found at start.
 */
using UnityEngine;

public class CloseMedalButton : MonoBehaviour {

    public Medals MedalsScreen;

    private MainMenuAudioHelper audioHelper;

	// Use this for initialization
	void Start ()
    {
        this.audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
	}

    void OnClick(OnClickInfo info)
    {
        MedalsScreen.Close();
        info.Consumed = true;


        this.audioHelper.PlayClip(MainMenuClip.ShipSelectOk);
    }
}

/*
 * The medals button. While PlayerPrefHelper.MedalUnlocked is set, Update keeps the child
 * highlight's animation playing. A click clears that flag, stops and hides the highlight, shows
 * the one-time medals help, opens the medals screen and plays the enter sound.
 */
using UnityEngine;

public class ShowMedalsButton : MonoBehaviour
{
    public Medals MedalsScreen;
    public GameObject MedalsHelp;

    public GameObject childMouseOver;
    private MainMenuAudioHelper audioHelper;

    // Use this for initialization
    void Start()
    {
        audioHelper = FindObjectOfType(typeof( MainMenuAudioHelper)) as MainMenuAudioHelper;
    }

    void OnClick(OnClickInfo info)
    {
        if (!PlayerPrefHelper.MedalsHelpShown)
        {
            MedalsHelp.SetActiveRecursively(true);
            PlayerPrefHelper.MedalsHelpShown = true;
        }
        // Clearing the flag stops Update from restarting the highlight on later frames.
        PlayerPrefHelper.MedalUnlocked = false;
        if (this.childMouseOver.animation != null)
        {
            this.childMouseOver.renderer.enabled = false;
            this.childMouseOver.animation.Stop();
        }
        MedalsScreen.Show();
        info.Consumed = true;
        audioHelper.PlayClip(MainMenuClip.MedalsEnter);
    }

    private void Update()
    {
        // Without an Animation component on the child, the highlight is never shown.
        if (!this.childMouseOver.animation)
        {
            return;
        }

        // The isPlaying check keeps Update from restarting the animation every frame.
        if (PlayerPrefHelper.MedalUnlocked
            && !this.childMouseOver.animation.isPlaying)
        {
            this.childMouseOver.renderer.enabled = true;
            this.childMouseOver.animation.Play();
        }
    }
}

/*
 * Menu button that moves the main menu camera to a target position when it is released. Press and
 * release are ignored while the renderer is disabled or the camera is not at ThisPosition, so only
 * buttons on the current screen respond. A press turns on the highlight child, calls
 * UpdateButtons(false) and starts or ends the credits. A release turns the highlight off, plays
 * Clip, and then either goes to the next level or moves the camera to Position.
 */
using UnityEngine;

public class GoToPositionButton : MonoBehaviour {

    private MainMenuCamera mainMenuCamera;

    // COMES FROM THE INSPECTOR.
    public int Position;

    //other comes from the inspector
    public bool requiresLevelSet;
    public bool OnlyShowIfSecondMapUnlocked;
    private bool DEBUG_Unlocked = false;

    public bool GoToNextLevel;

    public bool dontHighlight;

    public int ThisPosition;

    public MainMenuClip Clip;

    private MainMenuAudioHelper audioHelper;

    // Use this for initialization
    void Start()
    {
        mainMenuCamera = Camera.mainCamera.GetComponent<MainMenuCamera>();
        this.audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
    }

    void OnClick(OnClickInfo info)
	{
        if (this.renderer != null && !this.renderer.enabled)
            return;

        // if the screen isn't in use by the player, then ignore taps on this position
        if (mainMenuCamera.CurrentPositionIndex != ThisPosition)
            return;

        this.TurnOnHighlight();
        this.mainMenuCamera.UpdateButtons(false);

        // Entering the about screen starts the credits; pressing a button on position 5 ends them.
        if (this.Clip == MainMenuClip.AboutEnter)
        {
            CreditsMovement credits = FindObjectOfType(typeof(CreditsMovement)) as CreditsMovement;
            credits.Begin();
        }
        else if (ThisPosition == 5)
        {
            CreditsMovement credits = FindObjectOfType(typeof(CreditsMovement)) as CreditsMovement;
            credits.End();
        
        }
	}

    private void TurnOnHighlight()
    {
        if (dontHighlight)
            return;

        // The first child is taken as the highlight; with no children, nothing is shown.
        if (this.transform.GetChildCount() > 0)
        {
            Transform highlight = this.transform.GetChild(0);

            highlight.renderer.enabled = true;
        }
    }

    void OnUp(OnUpInfo info)
    {
        if (this.renderer != null && !this.renderer.enabled)
            return;
        // if the screen isn't in use by the player, then ignore taps on this position
        if (mainMenuCamera.CurrentPositionIndex != ThisPosition)
            return;

        TurnOffHighlight();


        if (this.Clip != MainMenuClip.None)
            this.audioHelper.PlayClip(this.Clip);


        if (this.GoToNextLevel)
            mainMenuCamera.GoBackToNextLevel();

        else
        {
            // With requiresLevelSet, the move is skipped until a level has been chosen, although
            // the clip has already played.
            if (requiresLevelSet && string.IsNullOrEmpty(mainMenuCamera.CurrentLevel))
                return;

            // otherwise move to the position
            mainMenuCamera.GoToPosition(Position);
        }
    }

    private void TurnOffHighlight()
    {
        if (dontHighlight)
            return;

        if (this.transform.GetChildCount() > 0)
        {
            Transform highlight = this.transform.GetChild(0);

            highlight.renderer.enabled = false;
        }
    }

        // Update is called once per frame
    void Update()
    {
        // Visibility follows whether Level5Patrol is unlocked in the current save, or whether U
        // has been pressed while StartButton allows debug unlocking.
        if (OnlyShowIfSecondMapUnlocked)
        {
            if (StartButton.DEBUG_ALLOWUNLOCK && Input.GetKeyDown(KeyCode.U))
            {
                this.DEBUG_Unlocked = true;
            }


            this.renderer.enabled = (SaveGameManager.Instance.CurrentSaveGame.IsLevelUnlocked("Level5Patrol")
                || DEBUG_Unlocked);
        }
    }
}

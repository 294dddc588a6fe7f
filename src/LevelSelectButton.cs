/*
 * Level choice on the level-select map. Each frame, once a save is loaded, the button locks and
 * hides itself unless the level is unlocked in the save and either a valid key is held or
 * showInDemo is set; a debug unlock overrides both. A click on an unlocked button makes it the
 * camera's current level and plays a tap. Select and Deselect switch SelectedImage on and off.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour {

    public string LevelName;

    private MainMenuCamera mainMenuCamera;

    public Material LevelSelectAvailable;
    public Material LevelSelectHighlighted;

    private bool locked = false;

    public int CameraPosition;

    public bool showInDemo;
    private bool DEBUG_Unlocked = false;

    public GameObject SelectedImage;

    private MainMenuAudioHelper audioHelper;

    private CDKeyChecker keyChecker;

    // Use this for initialization
    void Start()
    {
        mainMenuCamera = Camera.mainCamera.GetComponent<MainMenuCamera>();
        this.audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
        this.keyChecker = FindObjectOfType(typeof(CDKeyChecker)) as CDKeyChecker;

    }

    // Update is called once per frame
    void Update()
    {
        if (!SaveGameManager.Instance.SaveGameLoaded)
            return;

        locked = !SaveGameManager.Instance.CurrentSaveGame.IsLevelUnlocked(LevelName);

        // A missing CDKeyChecker counts the same as holding no valid key.
        if (keyChecker == null || !keyChecker.IsValid)
        {
            if (!showInDemo)
                locked = true;
        }

        if (DEBUG_Unlocked)
            locked = false;
        
        this.renderer.enabled = !locked;

        // This runs after the lock is applied, so pressing U shows the button from the next frame.
        if (StartButton.DEBUG_ALLOWUNLOCK && Input.GetKeyDown(KeyCode.U))
        {
            this.DEBUG_Unlocked = true;
        }

        
    }

    void OnClick(OnClickInfo info)
    {
        if (locked)
            return;
        
        mainMenuCamera.SetLevel(this, false, false);
        mainMenuCamera.UpdateButtons(false);
        this.audioHelper.PlayClip(MainMenuClip.GenericTap);
    }

    internal void Deselect()
    {

        this.SelectedImage.renderer.enabled = false;
    }

    internal void Select()
    {
        this.SelectedImage.renderer.enabled = true;

    }
}

/*
 * Deletes a save slot in two presses. The first click shows a prompt, and a second click within
 * two seconds deletes the save and tells the main menu camera. The button is visible, and reacts,
 * only while the slot has a save.
 */
using UnityEngine;
using System.Collections;

public class DeleteSlotButton : MonoBehaviour {

	public int SlotNumber;

    public TextMesh PressToDelete;

    private MainMenuCamera mainMenuCamera;

    private string ToDeleteString = "Press Again" + System.Environment.NewLine + "To Delete";
    private string DeletedString = "Profile {0}" + System.Environment.NewLine + "Deleted";
	// Use this for initialization
	void Start ()
    {
        mainMenuCamera = Camera.mainCamera.GetComponent<MainMenuCamera>();
	}

	public void OnClick(OnClickInfo info) 
	{
        if (!this.renderer.enabled)
            return;

        // Example: a first press at 10.0 s and a second at 11.5 s gives 1.5 < 2, so the slot is
        // deleted; a second press at 12.5 s only shows the prompt again.
        if (lastPressTime != null && Time.time - lastPressTime < 2)
        {
            SaveGameManager.Instance.DeleteSaveGame(SlotNumber);
            this.mainMenuCamera.DeleteSlot(SlotNumber);

            lastPressTime = null;
            // SlotNumber is zero-based, so slot 0 is shown as Profile 1.
            StartCoroutine(ShowPressToDelete(string.Format(DeletedString, SlotNumber+1)));
        }
        else
        {
            StartCoroutine(ShowPressToDelete(ToDeleteString));
        
            lastPressTime = Time.time;
        }
    }

    private static int pressCount;
    private IEnumerator ShowPressToDelete(string stringToShow)
    {
        // pressCount is static and shared, so only the newest prompt hides the text; an older
        // coroutine sees a newer count and leaves the text shown.
        int currentPress = ++pressCount;
        this.PressToDelete.renderer.enabled = true;
        this.PressToDelete.text = stringToShow;

        yield return new WaitForSeconds(2);

        if (currentPress == pressCount)
            this.PressToDelete.renderer.enabled = false;
    }

    private float? lastPressTime;
    // Update is called once per frame
	void Update ()
    {
        bool exists = SaveGameManager.Instance.DoesSaveExist(this.SlotNumber);

        this.renderer.enabled = exists;
	}
}

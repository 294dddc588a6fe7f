/*
 * A save slot button. A click loads the slot's save game and tells the camera which slot is
 * current. If Level1 is finished, the click goes to the level map. Otherwise the camera moves and,
 * on arrival, starts Level1 at once with a Destroyer and no second ship.
 */
using UnityEngine;
using BattleGroupModel;

public class SlotButton : MonoBehaviour
{
    public int SlotNumber;

    private MainMenuCamera mainMenuCamera;
    private StartButton startButton;
    private MainMenuAudioHelper audioHelper;

    private void Start()
    {
        this.mainMenuCamera = Camera.mainCamera.GetComponent<MainMenuCamera>();
        this.startButton = FindObjectOfType(typeof(StartButton)) as StartButton;
        this.audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
    }

    public void OnClick(OnClickInfo info)
    {
        // The slot is loaded before anything else, so the next line and the Level1 check read this
        // slot's save.
        SaveGameManager.Instance.GetSaveGame(this.SlotNumber);

        this.mainMenuCamera.SetCurrentSlot(this.SlotNumber);

        if (SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level1"))
        {
            this.mainMenuCamera.GoToNextLevel(false, true, true);
            this.mainMenuCamera.UpdateButtons(true);
            this.audioHelper.PlayClip(MainMenuClip.MapEnter);
        }
        else
        {
            // ArrivedAtScreen runs as the camera's callback, so the game starts only after the
            // move ends.
            this.mainMenuCamera.GoToPosition(7, this.ArrivedAtScreen);
        }
    }

    private void ArrivedAtScreen()
    {
        this.startButton.DoJustStartGame(PlayerCraftType.Destroyer, PlayerCraftType.NONE, "Level1");
    }
}

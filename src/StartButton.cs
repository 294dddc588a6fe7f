/*
 * Starts a mission from the main menu. Each frame Update works out whether the selected ships are
 * valid for the current level and lights the first child to match. On release, OnUp starts the
 * game, or shows the help if the choice is invalid. StartGameInternal writes the level and ships
 * to PlayerPrefHelper. Then either the camera moves first (StartGame) or loading begins at once
 * (DoJustStartGame). The loading text types out before the InGame scene loads.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using BattleGroupModel;
using System.Linq;
using System;

public class StartButton : MonoBehaviour
{
    private MainMenuCamera mainMenuCamera;

    private List<ShipSelectButton> buttons;
    public GameObject ShipDetailHelp;

    /// <summary>
    /// When true, the U key sets DEBUG_Unlocked. That makes SetPrimaryShip and SetSecondaryShip
    /// record both abilities as unlocked.
    /// </summary>
    public static bool DEBUG_ALLOWUNLOCK;
    private static bool DEBUG_Unlocked = false;

    public TextMesh loadingText;
    public TextMesh HintText;

    private MainMenuAudioHelper audioHelper;

    private void Start()
    {
        this.mainMenuCamera = Camera.mainCamera.GetComponent<MainMenuCamera>();
        // The ship buttons are found once at start, so buttons created later are not counted.
        this.buttons = FindObjectsOfType(typeof(ShipSelectButton)).Cast<ShipSelectButton>().ToList();
        this.audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
    }

    void Update()
    {
        BattleGroupModel.PlayerCraftType primary, secondary;
        bool valid = GetSelectedTypes(out primary, out secondary);

        if (StartButton.DEBUG_ALLOWUNLOCK && Input.GetKeyDown(KeyCode.U))
        {
            StartButton.DEBUG_Unlocked = true;
        }

        // With no child there is nothing to light, so only the selection check and the debug key
        // run.
        if (this.transform.childCount == 0)
        {
            return;
        }

        Transform startParticles = this.transform.GetChild(0);
        startParticles.renderer.enabled = valid;
    }

    void OnClick(OnClickInfo info)
    {

    }

    void OnUp(OnUpInfo info)
    {
        // Releasing the button does nothing until the camera has a current level.
        if (string.IsNullOrEmpty(this.mainMenuCamera.CurrentLevel))
        {
            return;
        }

        BattleGroupModel.PlayerCraftType primary, secondary;
        bool valid = GetSelectedTypes(out primary, out secondary);
        if (!valid)
        {
            this.ShipDetailHelp.SetActiveRecursively(true);
            return;
        }

        audioHelper.PlayClip(MainMenuClip.Start);

        StartGame(primary, secondary, this.mainMenuCamera.CurrentLevel);
    }

    public void StartGame(BattleGroupModel.PlayerCraftType primary, BattleGroupModel.PlayerCraftType secondary, string levelName)
    {
        this.StartGameInternal(primary, secondary, levelName);

        // LoadInGame runs as the camera callback, after the move finishes.
        this.mainMenuCamera.GoToPosition(10, LoadInGame);
    }

    public void DoJustStartGame(BattleGroupModel.PlayerCraftType primary, BattleGroupModel.PlayerCraftType secondary, string levelName)
    {
        this.StartGameInternal(primary, secondary, levelName);
        this.LoadInGame();
    }

    private void StartGameInternal(BattleGroupModel.PlayerCraftType primary, BattleGroupModel.PlayerCraftType secondary, string levelName)
    {
        PlayerPrefHelper.LevelName = levelName;
        PlayerPrefHelper.LastLevelName = levelName;
        SetPrimaryShip(primary);
        // Single-ship levels always store NONE as the second ship, whatever is selected.
        bool singleShipLevel = this.IsSingleShipLevel();
        SetSecondaryShip(singleShipLevel ? PlayerCraftType.NONE : secondary);
    }

    private void LoadInGame()
    {
        this.StartCoroutine(this.ShowLoadingText());
    }

    private IEnumerator ShowLoadingText()
    {
        string hint = this.mainMenuCamera.GetHint(PlayerPrefHelper.LevelName).Replace("~~", System.Environment.NewLine);
        // Any platform other than Android and iPhone counts as PC. There, "Tap to fire" in a hint
        // would become "Click to fire".
        bool pc = !(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);
        if (pc)
        {
            this.HintText.text = hint.Replace("Tap", "Click").Replace("tap", "click");
        }
        else
        {
            this.HintText.text = hint;
        }
        string text = "Loading Satellite Uplink...";
        this.loadingText.text = string.Empty;
        this.audioHelper.PlayClip(MainMenuClip.LoadingText);
        // One character is added every 0.05 seconds. The 27-character text takes about 1.35
        // seconds before the scene loads.
        for (int i = 0; i < text.Length; i++)
        {
            this.loadingText.text = this.loadingText.text + (text[i]);
            yield return new WaitForSeconds(.05f);
        }
        Application.LoadLevel("InGame");
    }

    /// <summary>
    /// Each selected button fills the primary or secondary role. If several are selected in one
    /// role, the last one in list order wins.
    /// </summary>
    private bool GetSelectedTypes(out BattleGroupModel.PlayerCraftType primary, out BattleGroupModel.PlayerCraftType secondary)
    {
        primary = PlayerCraftType.NONE;
        secondary = PlayerCraftType.NONE;

        foreach (ShipSelectButton button in this.buttons)
        {
            if (!button.Selected)
            {
                continue;
            }

            if (button.primary)
            {
                primary = button.PlayerCraftType;
            }
            else
            {
                secondary = button.PlayerCraftType;
            }
        }

        bool singleShipLevel = this.IsSingleShipLevel();

        // Single-ship levels need only a primary. Other levels need both roles filled.
        if (singleShipLevel)
        {
            return primary != PlayerCraftType.NONE;    
        }
        
        return primary != PlayerCraftType.NONE && secondary != PlayerCraftType.NONE;    
    }

    private bool IsSingleShipLevel()
    {
        string level = this.mainMenuCamera.CurrentLevel;
        // The level name is compared without case against three names that take one ship.
        return level.ToLower() == "level1" || level.ToLower() == "level1patrol"|| level.ToLower() == "level2";
    }

    public static void SetPrimaryShip(BattleGroupModel.PlayerCraftType type)
    {
        bool ability1Unlocked = SaveGameManager.Instance.IsAbilityUnlocked(0, type) || DEBUG_Unlocked;
        bool ability2Unlocked = SaveGameManager.Instance.IsAbilityUnlocked(1, type) || DEBUG_Unlocked;

        PlayerPrefHelper.ShipNamePrimary = type.ToString();
        PlayerPrefHelper.LastShipPrimary = type.ToString();
        PlayerPrefHelper.PrimaryShipAbility1Unlocked = ability1Unlocked;
        PlayerPrefHelper.PrimaryShipAbility2Unlocked = ability2Unlocked;
    }

    public static void SetSecondaryShip(BattleGroupModel.PlayerCraftType type)
    {
        bool ability1Unlocked = SaveGameManager.Instance.IsAbilityUnlocked(0, type) || DEBUG_Unlocked;
        bool ability2Unlocked = SaveGameManager.Instance.IsAbilityUnlocked(1, type) || DEBUG_Unlocked;

        PlayerPrefHelper.ShipNameSecondary = type.ToString();

        // LastShipSecondary changes only for a real ship, so a single-ship level does not erase
        // the remembered secondary.
        if (type != PlayerCraftType.NONE)
        {
            PlayerPrefHelper.LastShipSecondary = type.ToString();
        }

        PlayerPrefHelper.SecondaryShipAbility1Unlocked = ability1Unlocked;
        PlayerPrefHelper.SecondaryShipAbility2Unlocked = ability2Unlocked;
    }

    public static BattleGroupModel.PlayerCraftType GetLastPrimaryShip()
    {
        string shipName = PlayerPrefHelper.LastShipPrimary;

        // An empty stored name, or one that is not an enum name, falls back to Destroyer. The
        // secondary fallback below is NONE.
        if (string.IsNullOrEmpty(shipName))
        {
            return BattleGroupModel.PlayerCraftType.Destroyer;
        }

        try
        {
            // Enum.Parse throws on an unknown name, and the catch turns that into the default.
            return (BattleGroupModel.PlayerCraftType)Enum.Parse(typeof(BattleGroupModel.PlayerCraftType), shipName);
        }
        catch
        {
            return BattleGroupModel.PlayerCraftType.Destroyer;
        }
    }

    public static BattleGroupModel.PlayerCraftType GetLastSecondaryShip()
    {
        string shipName = PlayerPrefHelper.LastShipSecondary;

        if (string.IsNullOrEmpty(shipName))
        {
            return BattleGroupModel.PlayerCraftType.NONE;
        }

        try
        {
            return (BattleGroupModel.PlayerCraftType)Enum.Parse(typeof(BattleGroupModel.PlayerCraftType), shipName);
        }
        catch
        {
            return BattleGroupModel.PlayerCraftType.NONE;
        }
    }
}

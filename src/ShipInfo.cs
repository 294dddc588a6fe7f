/*
 * Drives the ship detail panel. Show reads the save game for one ship type and fills the panel:
 * the OK button mode, the ship image, the description, both upgrade buttons, the XP bar, the
 * weapon icons and the cost. It then moves the panel into view. Clicks come back from
 * ShipInfoOkButton, ShipInfoCancelButton and the upgrade buttons. OkClicked may buy the ship,
 * unlock an ability or select the ship through the stored ShipSelectButton. The panel is hidden by
 * moving it back to the position captured in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleGroupModel;

public class ShipInfo : MonoBehaviour
{
    public List<Material> ShipMaterials;
    public GameObject ShipImage;

    public Transform ShowPosition;

    public ShipInfoOkButton OKButton;
    public ShipInfoCancelButton CancelButton;
    public TextMesh InfoText;
    public ShipUpgradeButton LeftUpgrade;
    public ShipUpgradeButton RightUpgrade;

    private ShipSelectButton shipButton;
    private bool disabled;

    /// <summary>
    /// The panel's resting position, captured in Start. CancelClicked and the closing paths of
    /// OkClicked move the panel back here to hide it.
    /// </summary>
    private Vector3 originalPosition;

    /// <summary>
    /// Set only when Show chose Purchase mode. OkClicked then tries to buy the ship before
    /// selecting it.
    /// </summary>
    private bool purchasing;
    private BattleGroupModel.PlayerCraftType shipType;

    public XPBar XPBar;
    /// <summary>
    /// Set by the U key in Update when StartButton.DEBUG_ALLOWUNLOCK is on. It lets OkClicked
    /// bypass the disabled check and every save-game step.
    /// </summary>
    private bool DEBUG_Unlocked;
    public GameObject ShipDetailHelp;

    public WeaponImage WeaponBack;
    public WeaponImage WeaponFront;
    public GameObject CostImage;
    public TextMesh ShipCost;

    private void Start()
    {
        originalPosition = transform.position;
    }

    public void Show(BattleGroupModel.PlayerCraftType type, ShipSelectButton shipButton, bool disabledFromSelecting)
    {
        // The detail help opens only the first time, because the PlayerPrefHelper flag stops it on
        // later calls.
        if (!PlayerPrefHelper.ShipDetailHelpShown)
        {
            ShipDetailHelp.SetActiveRecursively(true);
            PlayerPrefHelper.ShipDetailHelpShown = true;
        }

        // Cancel starts hidden and is turned back on only in the purchase branch.
        CancelButton.gameObject.SetActiveRecursively(false);

        shipType = type;

        bool okButtonActive = false;
        purchasing = false;
        bool shipPurchased = SaveGameManager.Instance.CurrentSaveGame.IsShipPurchased(type);
        // When selecting is disabled none of these branches run, so okButtonActive stays false and
        // the OK button is hidden.
        if (!disabledFromSelecting)
        {
            bool playerCanAfford = SaveGameManager.Instance.CurrentSaveGame.CanPlayerAfford(type);
            bool unlockable = IsAbilityUnlockable(type);

            if (shipPurchased || DEBUG_Unlocked)
            {
                // An owned ship with an earned but untaken ability gets the Unlock material, but
                // the button stays inactive until an upgrade button arms it through AbilityUnlock.
                if (unlockable)
                {
                    OKButton.Init(ShipInfoOkButtonType.Unlock);
                }
                else
                {
                    OKButton.Init(ShipInfoOkButtonType.Ok);
                    okButtonActive = true;
                }
            }
            else if (playerCanAfford)
            {
                OKButton.Init(ShipInfoOkButtonType.Purchase);
                okButtonActive = true;
                purchasing = true;
                CancelButton.gameObject.SetActiveRecursively(true);
            }
            else
            {
                OKButton.Init(ShipInfoOkButtonType.Back);
                okButtonActive = true;
            }
        }

        OKButton.gameObject.SetActiveRecursively(okButtonActive);

        this.shipButton = shipButton;
        this.disabled = disabledFromSelecting;


        // Materials are indexed by enum value minus one, so a type whose value is 1 uses the first
        // material.
        ShipImage.renderer.material = ShipMaterials[(int)type - 1];

        // The panel takes ShowPosition's x and y but keeps its own depth.
        Vector3 newPos = this.ShowPosition.position;
        newPos.z = this.originalPosition.z;
        transform.position = newPos;


        InfoText.text = GetInfoText(type);
        LeftUpgrade.Init(type);
        RightUpgrade.Init(type);

        ProgressionPlayerShip ship = SaveGameManager.Instance.CurrentSaveGame.GetShip(type);
        IPlayerCraftData shipData = SaveGameManager.Instance.CurrentSaveGame.GetDataForShip(type);

        int shipXP = ship.CurrentXP;
        int level1XPUnlocksAt = shipData.Level1XPUnlocksAt;
        int level2XPUnlocksAt = shipData.Level2XPUnlocksAt;

        // The bar runs from 0 to the level 2 threshold. With 150 XP, level 1 at 100 and level 2 at
        // 200, the fill is 0.75 and the level 1 marker sits at 0.5.
        this.XPBar.SetPercentage(((float)shipXP) / level2XPUnlocksAt);
        this.XPBar.SetMarker1(((float)level1XPUnlocksAt) / level2XPUnlocksAt, "Level 1");
        this.XPBar.SetMarker2(1f, "Level 2");

        WeaponFront.Init(shipData.Weapon1);
        WeaponBack.Init(shipData.Weapon2);

        // The cost and its icon show only for ships not yet purchased.
        ShipCost.renderer.enabled = !shipPurchased;
        CostImage.renderer.enabled = !shipPurchased;

        this.ShipCost.text = shipData.StarsToBuy.ToString();
    }

    private string GetInfoText(BattleGroupModel.PlayerCraftType type)
    {
        IPlayerCraftData shipData = SaveGameManager.Instance.CurrentSaveGame.GetDataForShip(type);

        // A "~~" in the description marks a line break.
        return shipData.Description.Replace("~~", System.Environment.NewLine);
    }

    internal void OkClicked(int? upgradeUnlockIndex)
    {
        // A panel opened with selecting disabled ignores OK unless the debug unlock is on.
        if (disabled && !DEBUG_Unlocked) return;

        if (!DEBUG_Unlocked)
        {
            if (purchasing)
            {
                // If the purchase fails, the method returns with the panel still showing.
                bool success = SaveGameManager.Instance.PurchaseShip(shipType);
                if (!success)
                {
                    return;
                }
            }
            else if (upgradeUnlockIndex.HasValue)
            {
                //Level 1 or 2 unlocked, go ahead and do so
                SaveGameManager.Instance.UnlockAbility(shipType, upgradeUnlockIndex.Value);
                // Buttons are refreshed so the newly unlocked ability shows.
                Camera.mainCamera.GetComponent<MainMenuCamera>().UpdateButtons(false);
            }
            else
            {
                bool unlocked = SaveGameManager.Instance.CurrentSaveGame.IsShipUnlocked(shipType);
                if (!unlocked)
                {
                    return;
                }

                bool purchased = SaveGameManager.Instance.CurrentSaveGame.IsShipPurchased(shipType);
                bool canAfford = SaveGameManager.Instance.CurrentSaveGame.CanPlayerAfford(shipType);
                // A ship that is neither owned nor affordable closes the panel without being
                // selected.
                if (!purchased && !canAfford)
                {
                    transform.position = this.originalPosition;
                    return;
                }

                Camera.mainCamera.GetComponent<MainMenuCamera>().UpdateButtons(false);
            }
        }

        // Every successful path ends here: the ship is selected, others are cleared, and the panel
        // is hidden.
        shipButton.DoSelect(true, true);
        shipButton.UnselectOthers();

        transform.position = this.originalPosition;
    }

    internal void CancelClicked()
    {
        transform.position = this.originalPosition;
    }

    /// <summary>
    /// Compares abilities earned by XP with abilities taken. With 120 XP, level 1 at 100 and level
    /// 2 at 200, one is earned. The result is true if none are taken and false once either is.
    /// </summary>
    public bool IsAbilityUnlockable(BattleGroupModel.PlayerCraftType type)
    {
        ProgressionPlayerShip ship = SaveGameManager.Instance.CurrentSaveGame.GetShip(type);
        IPlayerCraftData shipData = SaveGameManager.Instance.CurrentSaveGame.GetDataForShip(type);
        int numAbilitiesUnlocked = (ship.Ability1Unlocked ? 1 : 0) + (ship.Ability2Unlocked ? 1 : 0);
        int numAbilitiesUnlockedForPlayer;
        if (ship.CurrentXP >= shipData.Level2XPUnlocksAt)
        {
            numAbilitiesUnlockedForPlayer = 2;
        }
        else if (ship.CurrentXP >= shipData.Level1XPUnlocksAt)
        {
            numAbilitiesUnlockedForPlayer = 1;
        }
        else
        {
            numAbilitiesUnlockedForPlayer = 0;
        }

        // This counts abilities and does not check which slot is taken, so the answer is the same
        // for both upgrade buttons.
        return numAbilitiesUnlockedForPlayer > numAbilitiesUnlocked;
    }

    private void Update()
    {
        if (StartButton.DEBUG_ALLOWUNLOCK && Input.GetKeyDown(KeyCode.U))
        {
            this.DEBUG_Unlocked = true;
        }
    }

    /// <summary>
    /// Restores the ship description in place of an ability text and clears the selection on both
    /// upgrade buttons.
    /// </summary>
    internal void BackgroundClicked()
    {
        InfoText.text = GetInfoText(shipType);
        LeftUpgrade.Unselected();
        RightUpgrade.Unselected();
    }
}

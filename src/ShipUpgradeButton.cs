/*
 * One of the two ability slots on the ship panel. Init stores the ship type and redraws the slot
 * icon from the save game: locked, greyed, flashing when an unlock is pending, or highlighted
 * while selected. Clicking shows the ability text, may arm the shared OK button with this slot's
 * index, and clears the sibling slot. The result depends on parentShipInfo.IsAbilityUnlockable.
 */
using System.Collections.Generic;
using BattleGroupModel;
using UnityEngine;

public class ShipUpgradeButton : MonoBehaviour
{
    /// <summary>
    /// 0 means the first special ability and any other value the second. The same index is handed
    /// to the OK button.
    /// </summary>
    public int UpgradeIndex;

    private BattleGroupModel.PlayerCraftType type;
    public TextMesh InfoText;
    public GameObject AbilityImage;
    public ShipInfoOkButton OkButton;
    public GameObject AbilityFlash;
    public ShipUpgradeButton OtherButton;
    public ShipInfo parentShipInfo;
    public GameObject AbilityUnlocked;
    public GameObject AbilityLocked;
    public List<Material> AbilityMaterials;
    public List<Material> AbilityGreyMaterials;
    public List<Material> AbilitySelectedMaterials;

    private MainMenuAudioHelper audioHelper;

    // Use this for initialization
    void Start()
    {
        audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
    }

    // Update is called once per frame
    void Update()
    {

    }

    internal void Init(BattleGroupModel.PlayerCraftType type)
    {
        this.type = type;
        IPlayerCraftData shipData = SaveGameManager.Instance.CurrentSaveGame.GetDataForShip(this.type);
        AbilityImage.renderer.enabled = true;
        // Each Init clears the highlight, so a reopened panel starts with no slot selected.
        selected = false;
        UpdateAbilityImage(shipData);
    }

    /// <summary>
    /// Set from the parent panel for the whole ship, not for this slot alone.
    /// </summary>
    private bool unlockable;
    private bool selected;

    private void UpdateAbilityImage(IPlayerCraftData shipData)
    {
        SpecialAbility ability = this.UpgradeIndex == 0 ? shipData.SpecialAbility1 : shipData.SpecialAbility2;
        // A ship with no ability in this slot hides the icon entirely.
        if (ability == SpecialAbility.NONE)
        {
            AbilityImage.renderer.enabled = false;
        }
        else
        {
            // Materials are indexed by ability value minus one, so an ability whose value is 1
            // uses the first material in each list.
            int materialForAbilityIndex = (int)ability - 1;
            bool unlockedA1 = SaveGameManager.Instance.IsAbilityUnlocked(0, this.type);
            bool unlockedA2 = SaveGameManager.Instance.IsAbilityUnlocked(1, this.type);
            bool unlocked = this.UpgradeIndex == 0 ? unlockedA1 : unlockedA2;

            unlockable = parentShipInfo.IsAbilityUnlockable(this.type);

            // The lock icon shows only when this slot is neither unlocked nor waiting to be
            // unlocked.
            AbilityLocked.renderer.enabled = !unlocked && !unlockable;

            // While an unlock is pending, the icon is grey and the flash overlay carries the
            // full-colour material. The flash plays only if this slot itself is still locked.
            if (unlockable)
            {
                AbilityImage.renderer.material = AbilityGreyMaterials[materialForAbilityIndex];
                AbilityFlash.renderer.material = AbilityMaterials[materialForAbilityIndex];

                if (!unlocked)
                {
                    AbilityFlash.animation.Play();
                    AbilityFlash.renderer.enabled = true;
                }
            }
            else
            {
                AbilityFlash.animation.Stop();
                AbilityFlash.renderer.enabled = false;
                if (unlocked)
                {
                    AbilityImage.renderer.material = AbilityMaterials[materialForAbilityIndex];
                }
                else
                {
                    AbilityImage.renderer.material = AbilityGreyMaterials[materialForAbilityIndex];
                }
            }

            // The selected material is applied last, so it overrides the locked, grey and unlocked
            // looks.
            if (selected)
            {
                AbilityImage.renderer.material = AbilitySelectedMaterials[materialForAbilityIndex];
            }
        }
    }


    /// <summary>
    /// The order matters. The text and OK button are set first, the sibling slot is cleared, and
    /// then this slot is marked selected and redrawn so only one slot is highlighted.
    /// </summary>
    void OnClick(OnClickInfo info)
    {
        ProgressionPlayerShip ship = SaveGameManager.Instance.CurrentSaveGame.GetShip(this.type);
        IPlayerCraftData shipData = SaveGameManager.Instance.CurrentSaveGame.GetDataForShip(this.type);
        string abilityDesc = this.UpgradeIndex == 0 ? shipData.SpecialAbility1Description : shipData.SpecialAbility2Description;
        InfoText.text = ConvertString(abilityDesc);
        DoUnlockButton(ship);

        OtherButton.Unselected();
        selected = true;
        UpdateAbilityImage(shipData);

        info.Consumed = true;

        //audio
        audioHelper.PlayClip(MainMenuClip.GenericTap);
    }

    public void Unselected()
    {
        IPlayerCraftData shipData = SaveGameManager.Instance.CurrentSaveGame.GetDataForShip(this.type);
        selected = false;
        UpdateAbilityImage(shipData);
    }

    /// <summary>
    /// Arms the OK button only when this slot is still locked and the ship has an earned ability
    /// not yet taken. Otherwise the OK button keeps its current state.
    /// </summary>
    private void DoUnlockButton(ProgressionPlayerShip ship)
    {
        if ((this.UpgradeIndex == 0 && ship.Ability1Unlocked)
            || (this.UpgradeIndex == 1 && ship.Ability2Unlocked))
        {
            return;
        }

        if (!parentShipInfo.IsAbilityUnlockable(ship.PlayerCraftType))
        {
            return;
        }

        OkButton.AbilityUnlock(this.UpgradeIndex);
    }

    

    /// <summary>
    /// Null or empty descriptions become an empty string, and each "~~" becomes a line break.
    /// </summary>
    private string ConvertString(string original)
    {
        if (string.IsNullOrEmpty(original))
        {
            return string.Empty;
        }

        return original.Replace("~~", System.Environment.NewLine);
    }
}

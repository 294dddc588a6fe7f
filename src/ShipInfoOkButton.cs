/*
 * The OK button of the ship panel. Init sets its look from ShipInfoOkButtonType, and AbilityUnlock
 * arms it with an upgrade index. OnClick passes that index, or null, to ShipInfo.OkClicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShipInfoOkButton : MonoBehaviour
{
    public ShipInfo ShipInfo;

    public List<Material> ButtonMaterials;
    public List<Material> ButtonClickMaterials;

    private MainMenuAudioHelper audioHelper;

    /// <summary>
    /// Null means a plain OK. A value makes OkClicked unlock that ability slot instead.
    /// </summary>
    private int? upgradeUnlockIndex;

    private void Start()
    {
        audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
    }

    void OnClick(OnClickInfo info)
    {
        this.ShipInfo.OkClicked(this.upgradeUnlockIndex);
        info.Consumed = true;
        this.audioHelper.PlayClip(MainMenuClip.ShipSelectOk);
    }

    internal void Init(ShipInfoOkButtonType buttonType)
    {
        // The materials list follows the enum's order. Init also clears any armed index, so
        // reopening the panel drops a pending unlock.
        renderer.material = ButtonMaterials[(int)buttonType];
        this.upgradeUnlockIndex = null;
    }

    internal void AbilityUnlock(int UpgradeIndex)
    {
        this.upgradeUnlockIndex = UpgradeIndex;
        renderer.material = ButtonMaterials[(int)ShipInfoOkButtonType.Unlock];
        gameObject.SetActiveRecursively(true);
    }
}

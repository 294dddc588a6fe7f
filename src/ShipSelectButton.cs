/*
 * Drives one ship choice button in the main menu, for either the primary or the secondary slot.
 * Start gathers every ShipSelectButton in the scene and this button's child images. It then
 * selects this button if its craft matches the last stored ship for its slot. UpdateState
 * recomputes Disabled from the save game and the current level, then refreshes the material,
 * padlock and flashing image. DoSelect and UpdateState call each other, and their bool flags keep
 * that from looping. Clicking an enabled button stores the craft name in player prefs and opens
 * the ship info screen. Clicking a disabled one shows a locked reason for five seconds.
 */
using BattleGroupModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShipSelectButton : MonoBehaviour
{
	/// <summary>
	/// Filled once in Start and includes this button itself; UnselectOthers skips it and any button
	/// in the other slot.
	/// </summary>
	List<ShipSelectButton> others;

	public bool primary;
	public bool Disabled;
	public Material UnselectedMaterial;
	public Material ToBuyMaterial;
	public Material SelectedMaterial;
	public Material ToBuyRedMaterial;
	public Material FlashMaterial;
	public GameObject flashImage;

	public PlayerCraftType PlayerCraftType;
	public ShipInfo ShipInfoScreen;

	public bool Selected { get; set; }

	MainMenuCamera mainMenuCamera;
	GameObject padlockImage;
	GameObject lockedReason;
	MainMenuAudioHelper audioHelper;
	bool DEBUG_Unlocked;

	void Start()
	{
		others = FindObjectsOfType(typeof(ShipSelectButton)).Cast<ShipSelectButton>().ToList();
		mainMenuCamera = Camera.mainCamera.GetComponent<MainMenuCamera>();
		padlockImage = transform.FindChild("PadlockImage").gameObject;
		lockedReason = transform.FindChild("LockedReason").gameObject;
		audioHelper = (FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper);
		flashImage.renderer.material = FlashMaterial;

		// If the selection is accepted, passing true makes DoSelect run UpdateState, which returns
		// early until the save game is loaded.
		UpdateSelected(true);
		UpdateFlashing();
	}

	private void UpdateSelected(bool updateState)
	{
		if (primary)
			DoSelect(StartButton.GetLastPrimaryShip() == PlayerCraftType, updateState);
		else
			DoSelect(StartButton.GetLastSecondaryShip() == PlayerCraftType, updateState);
	}

	void Update()
	{
		if (StartButton.DEBUG_ALLOWUNLOCK && Input.GetKeyDown(KeyCode.U))
		{
			DEBUG_Unlocked = true;
			Disabled = false;
		}
	}

	public void UpdateState(bool updateSelected)
	{
        if (!SaveGameManager.Instance.SaveGameLoaded) return;

		var currentLevel = mainMenuCamera.CurrentLevel;
		// Example: a secondary button on level1, level1patrol or level2, in any letter case, is
		// disabled even when its ship is unlocked; this rule never disables a primary button.
		var secondaryOnSingleShipLevel = (currentLevel.ToLower() == "level1" || currentLevel.ToLower() == "level1patrol" || currentLevel.ToLower() == "level2") && !primary;
		var isShipUnlocked = SaveGameManager.Instance.CurrentSaveGame.IsShipUnlocked(PlayerCraftType);

		Disabled = secondaryOnSingleShipLevel || !isShipUnlocked;
		// Runs after Disabled is set so that DoSelect sees the new value; false stops DoSelect
		// from calling back into UpdateState.
		UpdateSelected(false);

		if (DEBUG_Unlocked)
			Disabled = false;

		UpdateMaterial();
		SetLocked(isShipUnlocked);
		UpdateFlashing();
	}

	private void UpdateMaterial()
	{
		var shouldPurchase = !SaveGameManager.Instance.CurrentSaveGame.IsShipPurchased(PlayerCraftType) && !Disabled;
		var canPurchase = SaveGameManager.Instance.CurrentSaveGame.CanPlayerAfford(PlayerCraftType);

		// A disabled button always gets UnselectedMaterial. Otherwise Selected wins, and an
		// unpurchased ship shows ToBuyMaterial if affordable or ToBuyRedMaterial if not.
		var selMaterial = UnselectedMaterial;

		if (!Disabled)
		{
			if (Selected)
				selMaterial = SelectedMaterial;
			else if (shouldPurchase)
				selMaterial = canPurchase ? ToBuyMaterial : ToBuyRedMaterial;
		}

		renderer.material = selMaterial;
	}

	private void SetLocked(bool shipUnlocked)
	{
		padlockImage.renderer.enabled = !shipUnlocked && !DEBUG_Unlocked;
	}

	private void UpdateFlashing()
	{
		if (flashImage.animation == null) return;

		var shouldPurchase = !SaveGameManager.Instance.CurrentSaveGame.IsShipPurchased(PlayerCraftType) && !Disabled;
		// Flashes when the info screen reports an unlockable ability, or when the ship is enabled
		// but not yet purchased.
		var shouldFlash = ShipInfoScreen.IsAbilityUnlockable(PlayerCraftType) || shouldPurchase;
			
		if (shouldFlash) 
			flashImage.animation.Play(); 
		else 
			flashImage.animation.Stop();

		// Moves the flash image along local z: 1 while the ship is for purchase, -2 otherwise.
		int zOffset = -2;
		if (shouldPurchase)
			zOffset = 1;

		var pos = flashImage.transform.localPosition;
		pos.z = zOffset;
		flashImage.transform.localPosition = pos;

		flashImage.renderer.enabled = shouldFlash;
	}


	int lockedReasonCount = 0;
	public void OnClick(OnClickInfo info)
	{
		if (Disabled)
		{
			StartCoroutine(ShowLockedReason());
		}
		else
		{
			if (primary)
			{
				PlayerPrefHelper.ShipNamePrimary = PlayerCraftType.ToString();
				PlayerPrefHelper.LastShipPrimary = PlayerCraftType.ToString();
			}
			else
			{
				PlayerPrefHelper.ShipNameSecondary = PlayerCraftType.ToString();
				PlayerPrefHelper.LastShipSecondary = PlayerCraftType.ToString();
			}

			ShipInfoScreen.Show(PlayerCraftType, this, Disabled);
		}

		// The slot's sound plays on every click, whether the button is enabled or not.
		if (primary)
			audioHelper.PlayClip(MainMenuClip.ShipPrimarySelect);
		else
			audioHelper.PlayClip(MainMenuClip.ShipSecondarySelect);
	}

	IEnumerator ShowLockedReason()
	{
		// Each call takes a new count, and only the latest coroutine hides the text. Example:
		// clicks at 0 s and 3 s; the first coroutine sees count 2, not 1, and quits, while the
		// second hides the text at 8 s.
		lockedReasonCount++;
		var myCount = lockedReasonCount;
		lockedReason.renderer.enabled = true;

		while (true)
		{
			yield return new WaitForSeconds(5);

			if (myCount != lockedReasonCount)
				yield break;

			lockedReason.renderer.enabled = false;
			yield break;
		}
	}

	public void UnselectOthers()
	{
		foreach (var shipSelectScript in others)
		{
			if (shipSelectScript == this) continue;
			if (shipSelectScript.primary != primary) continue;

			// Passing true makes each deselected button redraw its own state.
			shipSelectScript.DoSelect(false, true);
		}
	}

	public void DoSelect(bool selected, bool updateState)
	{
		var canSelect = SaveGameManager.Instance.CurrentSaveGame.IsShipPurchased(PlayerCraftType) && !Disabled;
		// Refuses to select a ship that is unpurchased or disabled unless debug unlock is on;
		// deselecting always goes through.
		if (!canSelect && selected && !DEBUG_Unlocked) return;

		Selected = selected;

		if (updateState) 
			UpdateState(false);
	}
}

/*
 * Drives the main menu camera: on start it works out which level to select from the stored last
 * level and win flag, highlights that level's button, fills two description panels and moves the
 * camera to the level's position. A move is either a glide that Update runs at Speed units per
 * second toward an entry of Positions, or a snap to the paired entry seven places further on
 * followed half a second later by a glide. The shared field currentPosition is non-null only
 * during a glide and blocks new glides until Update clears it. The class also refreshes the ship,
 * medal and star buttons, the three profile labels and the help overlays from the save data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System;
using JsonFx;
using BattleGroupModel;

public class MainMenuCamera : MonoBehaviour
{
	/// <summary>
	/// Camera targets come in pairs: SnapToPosition jumps to entry p + 7 and then glides to entry
	/// p, and a glide to any entry from 7 up also moves the overlay.
	/// </summary>
	public List<GameObject> Positions;
	/// <summary>
	/// Non-null only while a glide runs; Update moves toward it and clears it on arrival, and both
	/// GoToPosition overloads refuse new moves until then.
	/// </summary>
	private GameObject currentPosition;
	private float distanceToTravel;

	public float Speed;

	public string CurrentLevel;

	private LevelSelectButton currentButton;

	private List<ShipSelectButton> shipSelectButtons;

	private List<MedalButton> medalButtons;

	private List<LevelSelectButton> levelSelectButtons;

	private List<LevelStars> levelStarsButtons;

	public LevelDescription LevelDescription1;

	public LevelDescription LevelDescription2;

	public GameObject MapHelp;

	public GameObject ShipHelp1;

	public GameObject ShipHelp2;

	public GameObject BuyNowHelp;

	public GameObject SecondaryDisabledOverlay;

	public TextMesh Profile1;
	public TextMesh Profile2;
	public TextMesh Profile3;

	int currentPositionIndex = 0;

	public int CurrentPositionIndex { get { return currentPositionIndex; } }

	public List<GameObject> ScreenPositions;

	public GameObject OverlayParent;

	private CDKeyChecker keyChecker;

	public QuitMenu QuitMenu;

	/// <summary>
	/// Callback for the glide started through the two-argument GoToPosition, run once by Update on
	/// arrival.
	/// </summary>
	private Action arrivedAtPosition;

	void Start()
	{
		// May be null; each key check treats null like an invalid key.
		keyChecker = FindObjectOfType(typeof(CDKeyChecker)) as CDKeyChecker;

		shipSelectButtons = FindObjectsOfType(typeof(ShipSelectButton)).Cast<ShipSelectButton>().ToList();
		medalButtons = FindObjectsOfType(typeof(MedalButton)).Cast<MedalButton>().ToList();
		levelSelectButtons = FindObjectsOfType(typeof(LevelSelectButton)).Cast<LevelSelectButton>().ToList();
		levelStarsButtons = FindObjectsOfType(typeof(LevelStars)).Cast<LevelStars>().ToList();

		bool comingFromInGame = PlayerPrefHelper.ComingFromInGame;
		bool playerWon = PlayerPrefHelper.PlayerWon;

		// The flags are cleared right after reading, so they affect only this one selection.
		PlayerPrefHelper.ComingFromInGame = false;
		PlayerPrefHelper.PlayerWon = false;

		GoToNextLevel(comingFromInGame, playerWon, false);

		UpdateButtons(true);
	}

	/// <summary>
	/// After a win the candidate is the level after LastLevelName, otherwise LastLevelName itself;
	/// a locked candidate falls back to LastLevelName. Example: Level2Patrol plus a win gives
	/// Level3 if it is unlocked, else Level2Patrol.
	/// </summary>
	public void GoToNextLevel(bool snapToPosition, bool playerWon, bool goToPosition)
	{
		string lastLevel = PlayerPrefHelper.LastLevelName;

		//Find correct game level is.
		string checkLevel = GetNextLevelName(lastLevel);

		if(!playerWon)
		{
			checkLevel = lastLevel;
		}

		//Verify that level is unlocked.
		bool isUnlocked = SaveGameManager.Instance.IsLevelUnlocked(checkLevel);

		string levelToSelect = isUnlocked ? checkLevel : lastLevel;

		SelectLevel(levelToSelect, snapToPosition, goToPosition);

		CheckShowHelp();
	}

	public void GoBackToNextLevel()
	{
		SelectLevel(CurrentLevel, false, true);
	}

	/// <summary>
	/// Calls SetLevel for each button with that name; with no match nothing changes, and with
	/// duplicates the last one stays selected.
	/// </summary>
	private void SelectLevel(string levelName, bool snapToPosition, bool goToPosition)
	{
		foreach(LevelSelectButton button in levelSelectButtons)
		{
			if(button.LevelName == levelName)
			{
				SetLevel(button, snapToPosition, goToPosition);
			}
		}
	}

	/// <summary>
	/// Levels alternate plain and patrol: Level3 gives Level3Patrol, and Level2Patrol gives Level3
	/// by stripping Patrol and adding one to the last digit. Without a valid key, Level3 maps to
	/// itself. A last character that is not a digit makes int.Parse throw.
	/// </summary>
	private string GetNextLevelName(string lastLevel)
	{
		const string PATROL = "Patrol";

		bool wasPatrol = lastLevel.Contains(PATROL);

		if(keyChecker == null || !keyChecker.IsValid)
		{
			if (lastLevel == "Level3")
			{
				return lastLevel;
			}
		}

		if(wasPatrol)
		{
			string stripped = lastLevel.Replace(PATROL, string.Empty); //remove patrol
			int num = int.Parse(stripped[stripped.Length - 1].ToString());

			// Only the final digit is read, so Level9Patrol gives Level10, while Level10Patrol
			// strips to a name ending in 0 and is returned unchanged.
			if(num == 0)
			{
				return lastLevel;
			}

			return stripped.Substring(0, stripped.Length - 1) + (num + 1).ToString();
		}

		return lastLevel + PATROL;
	}

	public void GoToPosition(int position, Action callWhenArrived)
	{
		// A move in progress keeps its own callback.
		if(currentPosition != null)
		{
			return;
		}
		arrivedAtPosition = callWhenArrived;
		GoToPosition(position);
	}

	public void GoToPosition(int position)
	{
		if(currentPosition != null)
		{
			return;
		}

		currentPosition = Positions[position];
		distanceToTravel = (currentPosition.transform.position - transform.position).magnitude;
		currentPositionIndex = position;

		// Ship help 1 shows until Level1Patrol is complete; after that, ship help 2 shows while
		// Level2Patrol is unlocked but incomplete.
		if(position == 4)
		{
			if(!SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level1Patrol"))
			{
				ShipHelp1.SetActiveRecursively(true);
			}
			else if(!SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level2Patrol") && SaveGameManager.Instance.CurrentSaveGame.IsLevelUnlocked("Level2Patrol"))
			{
				ShipHelp2.SetActiveRecursively(true);
			}
		}

		// Positions 7 and up also carry the overlay to ScreenPositions[position - 7]; for example,
		// position 9 uses anchor 2.
		if(position >= 7)
		{
			int overlayPos = position - 7;
			SetOverlayPos(overlayPos);
		}
	}

	private void SetOverlayPos(int overlayPos)
	{
		GameObject goToPos = ScreenPositions[overlayPos];
		OverlayParent.transform.parent = goToPos.transform;
		OverlayParent.transform.localPosition = Vector3.zero;
	}

	void Update()
	{
		CheckForQuit();

		if(currentPosition == null)
		{
			return;
		}

		// Step for this frame; for example, Speed 100 at 0.02 seconds per frame gives 2 units.
		float distanceToGo = Time.deltaTime * Speed;

		// Landing exactly on the target when less than one step remains prevents overshoot, and
		// clearing the target lets the next move start.
		if((currentPosition.transform.position - transform.position).magnitude < distanceToGo)
		{
			transform.position = currentPosition.transform.position;
			currentPosition = null;
			if(arrivedAtPosition != null)
			{
				// The callback is cleared before it runs, so a callback that starts a new move keeps
				// that move's callback.
				Action arrived = arrivedAtPosition;
				arrivedAtPosition = null;
				arrived();
			}
		}
		else
		{
			transform.position = Vector3.MoveTowards(transform.position, currentPosition.transform.position, distanceToGo);
		}
	}

	private void CheckForQuit()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			QuitMenu.Show();
		}
	}

	/// <summary>
	/// Snapping wins over gliding when both flags are set; with neither, only the selection and the
	/// descriptions change.
	/// </summary>
	internal void SetLevel(LevelSelectButton button, bool snapToPosition, bool goToPosition)
	{
		if(currentButton != null)
		{
			currentButton.Deselect();
		}

		CurrentLevel = button.LevelName;
		currentButton = button;
		currentButton.Select();

		string description = GetDescription(button.LevelName);
		LevelDescription1.SetText(description);
		LevelDescription2.SetText(description);

		if(snapToPosition)
		{
			SnapToPosition(currentButton.CameraPosition);
		}
		else if(goToPosition)
		{
			GoToPosition(currentButton.CameraPosition);
		}

		// This renderer state also decides whether SecondaryShipOverlay consumes clicks.
		bool showSecondaryOverlay = button.LevelName == "Level1" || button.LevelName == "Level1Patrol" || button.LevelName == "Level2";
		SecondaryDisabledOverlay.renderer.enabled = showSecondaryOverlay;
	}

	/// <summary>
	/// Names not listed, such as Level10Patrol, give an empty string; GetHint follows the same
	/// mapping for hints.
	/// </summary>
	private string GetDescription(string levelName)
	{
		switch(levelName)
		{
			case "Level1":
				return SaveGameManager.Instance.gameplayConstants.Level1Description;
			
			case "Level1Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level1PatrolDescription;

			case "Level2":
				return SaveGameManager.Instance.gameplayConstants.Level2Description;
			
			case "Level2Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level2PatrolDescription;

			case "Level3":
				return SaveGameManager.Instance.gameplayConstants.Level3Description;
			
			case "Level3Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level3PatrolDescription;

			case "Level4":
				return SaveGameManager.Instance.gameplayConstants.Level4Description;
				
			case "Level4Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level4PatrolDescription;

			case "Level5":
				return SaveGameManager.Instance.gameplayConstants.Level5Description;
				
			case "Level5Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level5PatrolDescription;

			case "Level6":
				return SaveGameManager.Instance.gameplayConstants.Level6Description;
				
			case "Level6Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level6PatrolDescription;

			case "Level7":
				return SaveGameManager.Instance.gameplayConstants.Level7Description;
				
			case "Level7Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level7PatrolDescription;

			case "Level8":
				return SaveGameManager.Instance.gameplayConstants.Level8Description;
				
			case "Level8Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level8PatrolDescription;

			case "Level9":
				return SaveGameManager.Instance.gameplayConstants.Level9Description;
				
			case "Level9Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level9PatrolDescription;

			case "Level10":
				return SaveGameManager.Instance.gameplayConstants.Level10Description;
		}

		return string.Empty;
	}

	public string GetHint(string levelName)
	{
		switch(levelName)
		{
			case "Level1":
				return SaveGameManager.Instance.gameplayConstants.Level1Hint;
			
			case "Level1Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level1PatrolHint;

			case "Level2":
				return SaveGameManager.Instance.gameplayConstants.Level2Hint;
			
			case "Level2Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level2PatrolHint;

			case "Level3":
				return SaveGameManager.Instance.gameplayConstants.Level3Hint;
			
			case "Level3Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level3PatrolHint;

			case "Level4":
				return SaveGameManager.Instance.gameplayConstants.Level4Hint;
				
			case "Level4Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level4PatrolHint;

			case "Level5":
				return SaveGameManager.Instance.gameplayConstants.Level5Hint;
				
			case "Level5Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level5PatrolHint;

			case "Level6":
				return SaveGameManager.Instance.gameplayConstants.Level6Hint;
				
			case "Level6Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level6PatrolHint;

			case "Level7":
				return SaveGameManager.Instance.gameplayConstants.Level7Hint;
				
			case "Level7Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level7PatrolHint;

			case "Level8":
				return SaveGameManager.Instance.gameplayConstants.Level8Hint;
				
			case "Level8Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level8PatrolHint;

			case "Level9":
				return SaveGameManager.Instance.gameplayConstants.Level9Hint;
				
			case "Level9Patrol":
				return SaveGameManager.Instance.gameplayConstants.Level9PatrolHint;

			case "Level10":
				return SaveGameManager.Instance.gameplayConstants.Level10Hint;
				
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Clearing the target cancels any glide before the jump. Example: position 2 jumps to entry 9
	/// with the overlay on anchor 2, then glides to entry 2, which leaves the overlay in place
	/// because 2 is below 7.
	/// </summary>
	private void SnapToPosition(int position)
	{
		currentPosition = null;
		currentPositionIndex = position;
		transform.position = Positions[position + 7].transform.position;
		SetOverlayPos(position);

		// If another glide starts within the half second, this delayed glide is ignored.
		StartCoroutine(SleepThenGoToPosition(position, .5f));
	}

	private IEnumerator SleepThenGoToPosition(int position, float seconds)
	{
		yield return new WaitForSeconds(seconds);

		GoToPosition(position);
	}

	/// <summary>
	/// Only the ship buttons receive updateSelected; the medal and star buttons take no argument.
	/// </summary>
	internal void UpdateButtons(bool updateSelected)
	{
		foreach(ShipSelectButton button in shipSelectButtons)
		{
			button.UpdateState(updateSelected);
		}

		foreach(MedalButton button in medalButtons)
		{
			button.UpdateState();
		}

		foreach(LevelStars button in levelStarsButtons)
		{
			button.UpdateState();
		}

		UpdateProfileText();
	}

	private void UpdateProfileText()
	{
		// The 0% format scales by 100 and rounds, so 0.456 shows as 46%; slots 0 to 2 fill labels
		// 1 to 3.
		Profile1.text = String.Format("Profile 1 - {0:0%}", PlayerPrefHelper.GetSaveGameProgress(0));
		Profile2.text = String.Format("Profile 2 - {0:0%}", PlayerPrefHelper.GetSaveGameProgress(1));
		Profile3.text = String.Format("Profile 3 - {0:0%}", PlayerPrefHelper.GetSaveGameProgress(2));
	}

	internal void SetCurrentSlot(int SlotNumber)
	{
		PlayerPrefHelper.CurrentSlot = SlotNumber;
	}

	internal void DeleteSlot(int slotNumber)
	{
		PlayerPrefHelper.DeleteSlot(slotNumber);
		UpdateProfileText();
	}

	/// <summary>
	/// Turns on at most one help overlay and hides none: map help while Level1Patrol is incomplete,
	/// otherwise buy-now help once Level1, Level1Patrol, Level2, Level2Patrol and Level3 are all
	/// complete and no valid key exists.
	/// </summary>
	internal void CheckShowHelp()
	{
		if(!SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level1Patrol"))
		{
			MapHelp.SetActiveRecursively(true);
			return;
		}

		bool isBuyGameHelp = 
			SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level1") &&
			SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level1Patrol") &&
			SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level2") &&
			SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level2Patrol") &&
			SaveGameManager.Instance.CurrentSaveGame.IsLevelComplete("Level3");

		if(isBuyGameHelp)
		{
			if(keyChecker == null || !keyChecker.IsValid)
			{
				BuyNowHelp.SetActiveRecursively(true);
			}
			return;
		}
	}

	/// <summary>
	/// Reselects as after a win without moving the camera; for example, last level Level3 advances
	/// to Level3Patrol only once a valid key exists and that level is unlocked.
	/// </summary>
	internal void BuyNowClosed()
	{
		UpdateButtons(true);
		GoToNextLevel(false, true, false);
	}
}

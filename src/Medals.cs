/*
 * A panel that moves to its show position with Show and back with Close. It displays either the
 * overall gameplay statistics with a progress bar and percentage, or the name and description of a
 * clicked medal. It tracks the selected MedalButton so that switching medals, returning to the
 * stats or closing turns the previous highlight off.
 */
using UnityEngine;
using System.Linq;
using BattleGroupModel;
using System;

public class Medals : MonoBehaviour
{
	public TextMesh InfoText;
	public TextMesh InfoText2;
	public TextMesh PercentComplete;
	public Transform ShowPosition;

	private Vector3 originalPosition;

	private MedalButton currentMedal;

	public XPBar XPBar;

	void Start ()
	{
		originalPosition = transform.position;
	}

	internal void Show()
	{
		currentMedal = null;
		ShowStats();

		Vector3 showPos = ShowPosition.position;
		// The panel keeps its own depth while taking the x and y of ShowPosition.
		showPos.z = originalPosition.z;
		transform.position = showPos;
	}

	public void ShowStats()
	{
		if(currentMedal != null)
		{
			currentMedal.Unselect();
		}

		GameplayStats stats = SaveGameManager.Instance.CurrentSaveGame.Stats;

		// Both format strings receive the same eleven values; the left column uses the even
		// placeholders and the right column the odd ones, so {2} on the left is UniqueShipsUsed
		// and {3} on the right is MissilesDestroyed.
		string leftColumnFormat = "Missions Complete: {0}" + Environment.NewLine +
		"Ships Used: {2}" + Environment.NewLine + 
		"Aircraft Destroyed: {4}" + Environment.NewLine + 
		"Subs Destroyed: {6}" + Environment.NewLine + 
		"Missiles Fired: {8}" + Environment.NewLine + 
		"Torpedos Destroyed: {10}";
		
		string rightColumnFormat = "Intact Missions Complete: {1}" + Environment.NewLine +
		"Missiles Destroyed: {3}" + Environment.NewLine +
		"Ships/Boats Destroyed: {5} " + Environment.NewLine + 
		"Land Destroyed: {7}" + Environment.NewLine +
		"Damage Received: {9}";

		InfoText.text = string.Format(leftColumnFormat, stats.MissionsComplete.Count, stats.MissionsCompleteIntact.Count, 
		stats.UniqueShipsUsed(), stats.MissilesDestroyed, stats.AircraftDestroyed, stats.ShipsDestroyed,
		stats.SubmergedDestroyed, stats.LandDestroyed, stats.MissilesFired, stats.DamageReceived, stats.TorpedosDestroyed);

		InfoText2.text = string.Format(rightColumnFormat, stats.MissionsComplete.Count, stats.MissionsCompleteIntact.Count, 
		stats.UniqueShipsUsed(), stats.MissilesDestroyed, stats.AircraftDestroyed, stats.ShipsDestroyed,
		stats.SubmergedDestroyed, stats.LandDestroyed, stats.MissilesFired, stats.DamageReceived, stats.TorpedosDestroyed);

		float percentage = SaveGameManager.Instance.GetPercentComplete();

		XPBar.SetPercentage(percentage);

		// Shown with two decimals after scaling, so 0.4567 becomes 45.67, while the bar receives
		// the unscaled value.
		PercentComplete.text = (percentage * 100).ToString("0.00");
	}

	private void OnClick(OnClickInfo info)
	{
		ShowStats();
		info.Consumed = true;
	}

	internal void Close()
	{
		if(currentMedal != null)
		{
			currentMedal.Unselect();
		}
		currentMedal = null;
		transform.position = originalPosition;
	}

	internal void MedalSelected(MedalType medalType, MedalButton medalButton)
	{
		if(currentMedal != null)
		{
			currentMedal.Unselect();
		}

		currentMedal = medalButton;

		MedalData medalData = SaveGameManager.Instance.GetMedalData(medalType);

		// With no data, the medal still counts as selected, but the text keeps what it showed
		// before.
		if(medalData == null)
		{
			return;
		}

		InfoText.text = ConvertString(medalData.Name) + Environment.NewLine + ConvertString(medalData.Description);
		InfoText2.text = string.Empty;
	}

	/// <summary>
	/// Null or empty input gives an empty string; each ~~ becomes a line break.
	/// </summary>
	private string ConvertString(string original)
	{
		if(string.IsNullOrEmpty(original))
		{
			return string.Empty;
		}
		
		return original.Replace("~~", Environment.NewLine);
	}
}

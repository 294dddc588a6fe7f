/*
 * A medal icon that is tinted dark grey while its medal is locked. On click it asks the Medals
 * screen to show that medal, lights its own highlight, consumes the click and plays a tap sound;
 * Medals calls Unselect to turn the highlight off.
 */
using UnityEngine;
using BattleGroupModel;

public class MedalButton : MonoBehaviour
{
	public MedalType MedalType;

	public GameObject MedalSelected;

	public Medals MedalsScreen;

	Color lockedColor = new Color(.25f, .25f, .25f, 1);
	private MainMenuAudioHelper audioHelper;

	public void Start()
	{
		audioHelper = FindObjectOfType(typeof(MainMenuAudioHelper)) as MainMenuAudioHelper;
	}

	public void UpdateState()
	{
		bool isUnlocked = SaveGameManager.Instance.IsMedalUnlocked(MedalType);

		renderer.material.color = isUnlocked ? Color.white : lockedColor;
	}

	private void OnClick(OnClickInfo info)
	{
		MedalsScreen.MedalSelected(MedalType, this);
		MedalSelected.renderer.enabled = true;
		info.Consumed = true;
		audioHelper.PlayClip(MainMenuClip.GenericTap);
	}

	public void Unselect()
	{
		MedalSelected.renderer.enabled = false;
	}
}

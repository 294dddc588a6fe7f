using System.Collections.Generic;
using BattleGroupModel;
using UnityEngine;

/// <summary>
/// Shows a conversation one section at a time while the game is paused; each click moves it on.
/// After the last section the game is unpaused, which after game over brings up the end screen.
/// Sits on the GameWorldView object.
/// </summary>
public class ConversationManager : MonoBehaviour
{
	public GameObject ConversationWindow;
	public TextMesh NameText;
	public TextMesh ConversationText;

	public bool shown;

	private GameWorldView gameWorld;
	private List<ConversationSection> sections;
	private int currentSection;
	private bool patrol;
	private AudioSource currentAudio;

	void Awake()
	{
		gameWorld = GetComponent<GameWorldView>();
	}

	/// <summary>
	/// A conversation that comes while another is shown is queued after it.
	/// </summary>
	public void ConversationEvent(List<ConversationSection> conversation, bool patrol)
	{
		if (shown)
		{
			sections.AddRange(conversation);
			return;
		}

		sections = new List<ConversationSection>(conversation);
		this.patrol = patrol;
		currentSection = -1;
		shown = true;
		ConversationWindow.SetActiveRecursively(true);
		gameWorld.Pause();
		Clicked();
	}

	public void Clicked()
	{
		if (!shown)
		{
			return;
		}

		if (currentAudio != null)
		{
			currentAudio.Stop();
		}

		currentSection++;
		if (currentSection < sections.Count)
		{
			ShowSection(sections[currentSection]);
			return;
		}

		// shown is cleared first: unpausing at game over opens the end screen, which only opens
		// while no conversation is shown.
		shown = false;
		ConversationWindow.SetActiveRecursively(false);
		gameWorld.UnPause();
	}

	private void ShowSection(ConversationSection section)
	{
		NameText.text = section.Name;
		ConversationText.text = section.Text.Replace("~~", "\n");

		currentAudio = null;
		if (string.IsNullOrEmpty(section.Audio))
		{
			return;
		}
		currentAudio = patrol ? AudioHelper.PlayPatrolVODialogue(section.Audio) : AudioHelper.PlayVODialogue(section.Audio);
	}
}

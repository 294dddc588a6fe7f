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

    public void ConversationEvent(List<ConversationSection> conversation, bool patrol)
    {
        sections = conversation;
        this.patrol = patrol;
        currentSection = -1;
        shown = true;
        ConversationWindow.SetActiveRecursively(true);
        gameWorld.Pause();
        Clicked();
    }

    public void Clicked()
    {
        if (currentAudio != null)
        {
            currentAudio.Stop();
        }

        currentSection++;
        if (currentSection < sections.Count)
        {
            var section = sections[currentSection];
            NameText.text = section.Name;
            ConversationText.text = section.Text.Replace("~~", "\n");
            currentAudio = patrol ? AudioHelper.PlayPatrolVODialogue(section.Audio) : AudioHelper.PlayVODialogue(section.Audio);
            return;
        }

        // shown is cleared first: unpausing at game over opens the end screen, which only opens
        // while no conversation is shown.
        shown = false;
        ConversationWindow.SetActiveRecursively(false);
        gameWorld.UnPause();
    }
}

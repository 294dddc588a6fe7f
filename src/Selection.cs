/*
 * Tracks whether a selection animation is under way; EndSelection clears the flag and plays the
 * "Selected" animation.
 */
using UnityEngine;

public class Selection : MonoBehaviour
{
    public bool PlayingSelectionAnimation = false;

    public void StartSelection()
    {
        PlayingSelectionAnimation = true;
    }

    public void EndSelection()
    {
        PlayingSelectionAnimation = false;
        this.animation.Play("Selected");
    }
}

/*
 * Resolution picker: Show builds one button per supported resolution, preselects the one matching
 * the current window and the current fullscreen state, and moves the panel to its show position,
 * after which the buttons update the pending choice. Apply hides the panel and applies and stores
 * the choice only if it differs from the current screen, while Cancel just hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ResolutionSelect : MonoBehaviour
{
	public ResolutionButton ButtonPrefab;
	public Transform showPosition;
	Vector3 originalPos;

	ResolutionButton currentButton;

	bool fullscreenSelected;

	public ResolutionFullScreenButton YesButton;
	public ResolutionFullScreenButton NoButton;

	void Start ()
	{
		originalPos = transform.position;
	}

	public void Show()
	{
		List<Resolution> resolutions = Screen.resolutions.ToList();

		Vector3 start = new Vector3(-290, 230, -5);
		Vector3 next = start;

		transform.position = showPosition.position + (Vector3.forward * 100);

		// The buttons of an earlier opening are removed, so each opening shows one set.
		foreach(Transform child in transform)
		{
			if(child.GetComponent<ResolutionButton>() != null)
			{
				Destroy(child.gameObject);
			}
		}

		foreach(Resolution res in resolutions)
		{
			ResolutionButton resolutionButton = Instantiate(ButtonPrefab) as ResolutionButton;
			resolutionButton.Resolution = res;
			resolutionButton.transform.parent = transform;
			resolutionButton.transform.localPosition = next;
			resolutionButton.ResolutionScreen = this;
			resolutionButton.SetText(res.width + " x " + res.height);
			next += Vector3.down * 60;

			// Buttons stack 60 units apart from y 230; once the next y would pass -131.7671, a new
			// column starts 200 units to the right, so each column holds seven buttons at y 230
			// down to -130.
			if(next.y < -131.7671)
			{
				next.y = start.y;
				next.x += 200;
			}

			// If several entries match the current size, the last one stays selected.
			if(res.width == Screen.width && res.height == Screen.height)
			{
				SetCurrentButton(resolutionButton);
			}
		} 

		YesButton.Selected(Screen.fullScreen);
		NoButton.Selected(!Screen.fullScreen);
		fullscreenSelected = Screen.fullScreen;
	}

	internal void SetCurrentButton(ResolutionButton button)
	{
		if(currentButton != null)
		{
			currentButton.Unselect();
		}

		currentButton = button;
		currentButton.Select();
	}

	internal void Cancel()
	{
		Close();
	}

	private void Close()
	{
		transform.position = originalPos;

		if(currentButton != null)
		{
			currentButton.Unselect();	
		}

		YesButton.Selected(false);
		NoButton.Selected(false);
	}

	internal void Apply()
	{
		// Closing first hides the panel even when nothing is then applied.
		Close();

		if(currentButton == null)
		{
			return;
		}

		// Nothing is done when the window size and fullscreen mode already match.
		if(Screen.width == currentButton.Resolution.width)
		{
			if( Screen.height == currentButton.Resolution.height &&
				Screen.fullScreen == fullscreenSelected)
			{
				return;
			}
		}

		SetResolution(currentButton.Resolution.width, currentButton.Resolution.height, fullscreenSelected, true);
	}

	/// <summary>
	/// With save set, the values are written to PlayerPrefHelper together with a set flag before
	/// the resolution is changed.
	/// </summary>
	public static void SetResolution(int width, int height, bool fullscreen, bool save)
	{
		if(save)
		{
			PlayerPrefHelper.ResolutionSet = true;
			PlayerPrefHelper.ResolutionWidth = width;
			PlayerPrefHelper.ResolutionHeight = height;
			PlayerPrefHelper.ResolutionFullscreen = fullscreen;
		}	

		Screen.SetResolution(width, height, fullscreen);
	}

	internal void FullScreenSelected(bool fullScreen)
	{
		fullscreenSelected = fullScreen;
		YesButton.Selected(fullScreen);
		NoButton.Selected(!fullScreen);
	}
}

using UnityEngine;

public class Resolutions : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// The stored values are used only when ResolutionSet is true; otherwise the zero defaults
		// are ignored.
		bool resolutionSet = PlayerPrefHelper.ResolutionSet;
		int width = PlayerPrefHelper.ResolutionWidth;
		int height = PlayerPrefHelper.ResolutionHeight;
		bool fullScreen = PlayerPrefHelper.ResolutionFullscreen;

		if (resolutionSet)
		{
			ResolutionSelect.SetResolution(width, height, fullScreen, false);
		}
		else
		{
			// Set resolution to current
			Resolution currentResolution = Screen.currentResolution;
			// With nothing saved, this runs fullscreen at the desktop's current resolution.
			ResolutionSelect.SetResolution(currentResolution.width, currentResolution.height, true, false);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

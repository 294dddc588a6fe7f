/*
 * One of a pair of fullscreen toggles: on release it reports its Yes value to the resolution
 * screen, which then highlights whichever button of the pair matches.
 */
using UnityEngine;

public class ResolutionFullScreenButton : MonoBehaviour
{
	public ResolutionSelect ResolutionScreen;

	public void OnClick(OnClickInfo info)
	{
		info.Consumed = true;
	}

	public void OnUp(OnUpInfo info)
	{
		ResolutionScreen.FullScreenSelected(this.Yes);
	}

	public bool Yes;

	public Material NormalMaterial;
	public Material SelectedMaterial;

	internal void Selected(bool isSelected)
	{
		renderer.material = isSelected ? SelectedMaterial : NormalMaterial;
	}
}

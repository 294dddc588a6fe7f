/*
 * Consumes the press and applies the chosen resolution on release.
 */
using UnityEngine;

public class ResolutionApplyButton : MonoBehaviour
{
	public ResolutionSelect ResolutionScreen;

	private void OnClick(OnClickInfo info)
	{
		info.Consumed = true;
	}

	private void OnUp(OnUpInfo info)
	{
		ResolutionScreen.Apply();
	}
}

/*
 * Consumes the press and, on release, closes the resolution screen without changing anything.
 */
using UnityEngine;

public class ResolutionCancelButton : MonoBehaviour
{
	public ResolutionSelect ResolutionScreen;

	private void OnClick(OnClickInfo info)
	{
		info.Consumed = true;
	}

	private void OnUp(OnUpInfo info)
	{
		ResolutionScreen.Cancel();
	}
}

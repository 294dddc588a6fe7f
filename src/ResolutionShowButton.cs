using UnityEngine;

/// <summary>
/// Opens the resolution screen on release.
/// </summary>
public class ResolutionShowButton : MonoBehaviour
{
	public ResolutionSelect ResolutionScreen;

	private void OnClick(OnClickInfo info)
	{
		info.Consumed = true;
	}

	private void OnUp(OnUpInfo info)
	{
		ResolutionScreen.Show();
	}
}

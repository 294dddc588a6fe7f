/*
 * Pressing shows the hover material and consumes the click; releasing quits the application.
 */
using UnityEngine;

public class PauseQuitButton : MonoBehaviour
{
	public Material NormalMaterial;
	public Material OverMaterial;

	private void OnClick(OnClickInfo info)
	{
		renderer.material = OverMaterial;
		info.Consumed = true;
	}

	private void OnUp(OnUpInfo info)
	{
		Application.Quit();
	}
}

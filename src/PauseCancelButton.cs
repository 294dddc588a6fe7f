/*
 * Pressing shows the hover material and consumes the click; releasing restores the normal look and
 * hides the quit menu.
 */
using UnityEngine;

public class PauseCancelButton : MonoBehaviour
{
	public Material NormalMaterial;
	public Material OverMaterial;

	public QuitMenu QuitMenu;

	private void OnClick(OnClickInfo info)
	{
		renderer.material = OverMaterial;
		info.Consumed = true;
	}

	private void OnUp(OnUpInfo info)
	{
		renderer.material = NormalMaterial;
		QuitMenu.Hide();
	}
}

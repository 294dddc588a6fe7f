/*
 * Clicking the medals panel background returns it to the statistics view and consumes the click.
 */
using UnityEngine;

public class MedalsBackground : MonoBehaviour
{
	public Medals MedalsScreen;

	private void OnClick(OnClickInfo info)
	{
		MedalsScreen.ShowStats();
		info.Consumed = true;
	}
}

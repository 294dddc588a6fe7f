/*
 * Consumes clicks only while its renderer is visible and leaves them unconsumed while it is
 * hidden.
 */
using UnityEngine;

public class SecondaryShipOverlay : MonoBehaviour
{
	public void OnClick(OnClickInfo info)
	{
		if(!renderer.enabled)
		{
			return;
		}

		info.Consumed = true;
	}
}

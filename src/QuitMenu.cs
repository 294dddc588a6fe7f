/*
 * Shows or hides the quit menu by switching its whole object tree active or inactive.
 */
using UnityEngine;

public class QuitMenu : MonoBehaviour
{
	void Start ()
	{
	
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
}

/*
 * Consumes clicks and opens URL in the browser when it is set.
 */
using UnityEngine;

public class GoToURL : MonoBehaviour {

    public string URL;
	void OnClick(OnClickInfo info)
	{
        info.Consumed = true;
        
        if (string.IsNullOrEmpty(URL)) return;
        Application.OpenURL(URL);
	}
}

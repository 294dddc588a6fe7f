/*
 * Each frame places four corner objects and a panel around the camera's orthographic view and
 * scales an image to the screen height.
 */
using UnityEngine;

public class ScreenOverlay : MonoBehaviour {
	public GameObject BottomLeftCorner;
	public GameObject TopLeftCorner;
	public GameObject BottomRightCorner;
	public GameObject TopRightCorner;
	public GameObject Image;
    public GameObject Panel;
	public Camera lookingCamera;
    private float panelHeight;
	
	// Use this for initialization
	void Start () {
		panelHeight = Panel.transform.localScale.y / 2f;
	}
	
	private void Update()
	{
		float height = lookingCamera.orthographicSize;
		// The image's y scale is the orthographic size over half the screen height, times 100;
		// size 320 on a 640-pixel-high screen gives 100.
		Image.transform.localScale = new Vector3(150f, height / (Screen.height / 2.0f) * 100f, 1);
		float width = (float)Screen.width / (float)Screen.height * height;
        float maxWidth = 630;
        width = Mathf.Clamp(width, -maxWidth, maxWidth);
        // The half-width is capped at 630. The Left-named corners go to +width and the Right-named
        // ones to -width.
        BottomLeftCorner.transform.localPosition = new Vector3(width, -height, 2f);
		TopLeftCorner.transform.localPosition = new Vector3(width, height, 2f);
        BottomRightCorner.transform.localPosition = new Vector3(-width, -height, 2f);
		TopRightCorner.transform.localPosition = new Vector3(-width, height, 2f);
        // The panel sits below the bottom edge by half its y scale, which is cached in Start.
        Panel.transform.localPosition = new Vector3(0f, -height - panelHeight, 1f);
        
		
	}
}

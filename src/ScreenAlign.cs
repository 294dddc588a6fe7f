/*
 * Pins this object to the chosen screen edges each frame, offset inward by the given distances.
 * The half-height is the orthographic size and the half-width follows the aspect ratio, capped at
 * 480. Top wins over bottom and right over left.
 */
using UnityEngine;

public class ScreenAlign : MonoBehaviour {
	public bool TopAlign;
	public bool BottomAlign;
	public bool LeftAlign;
	public bool RightAlign;
	
	public float HorizontalDistance;
	public float VerticalDistance;
	
	// Use this for initialization
	void Start () {
	}
	
	private void Update()
	{
		var position = transform.position;
		var height = Camera.main.orthographicSize;
		var width = height * Screen.width / Screen.height;
		float maxWidth = 480;

        width = Mathf.Clamp(width, -maxWidth,maxWidth);
		if (TopAlign)
		{
			position.y = height - VerticalDistance;
		}
		else if (BottomAlign)
		{
			position.y = -height + VerticalDistance;
		}

		if (RightAlign)
		{
			position.x = width - HorizontalDistance;
		}
		else if (LeftAlign)
		{
			position.x = -width + HorizontalDistance;
		}
		
		transform.position = position;
	}
}

/*
 * Draws a horizontal progress bar by scaling a foreground object from its left end, with up to two
 * markers along it. Start caches the foreground's full width and start position, so it must run
 * before SetPercentage or the marker setters.
 */
using UnityEngine;

public class XPBar : MonoBehaviour
{
    public GameObject Background;
    public GameObject Foreground;
    public GameObject Marking1;
    public GameObject Marking2;
    public TextMesh Marking1Name;
    public TextMesh Marking2Name;

	private float ForegroundRegularWidth;
	private Vector3 ForegroundStartLocalPosition;

    public void Start()
    {
		Marking1.renderer.enabled = false;
		Marking2.renderer.enabled = false;
		ForegroundRegularWidth = Foreground.transform.localScale.x;
		ForegroundStartLocalPosition = Foreground.transform.localPosition;
    }
    public void SetPercentage(float percent)
	{
		// Mathf.Lerp clamps percent to 0..1. At 0 the bar has zero width and is shifted half a
		// width left. At 0.5 it has half width and is shifted a quarter left, so the left end
		// stays put. At 1 it matches the original.
		var offset = Mathf.Lerp(-ForegroundRegularWidth * 0.5f, 0f, percent);
		var scale = Mathf.Lerp(0f, ForegroundRegularWidth, percent);
		// Texture tiling shrinks with the width, so the texture is cropped rather than squashed.
		var tiling = Mathf.Lerp(0f, 1f, percent);
		Foreground.transform.localPosition = ForegroundStartLocalPosition + new Vector3(offset, 0f, 0f);
		Foreground.transform.localScale = new Vector3(scale, Foreground.transform.localScale.y, Foreground.transform.localScale.z);
		Foreground.renderer.material.mainTextureScale = new Vector2(tiling, 1f);
	}
	public void SetMarker1(float percent, string name)
	{
		Marking1.renderer.enabled = true;
		SetMarkerPosition(Marking1, percent);
		if (!string.IsNullOrEmpty(name) && Marking1Name != null)
		{
			Marking1Name.text = name;
		}
	}
	public void SetMarker2(float percent, string name)
	{
		// At exactly 1 the second marker keeps its current visibility but is still moved.
		if (percent != 1)
		{
			Marking2.renderer.enabled = true;
		}
		SetMarkerPosition(Marking2, percent);
		SetMarker2Name(name);
	}

	public void SetMarker2Name(string name)
	{
		if (!string.IsNullOrEmpty(name) && Marking2Name != null)
		{
			Marking2Name.text = name;
		}
	}

	private void SetMarkerPosition(GameObject marker, float percent)
	{
		// 0.99 keeps markers just inside the bar ends; for example, width 2 gives x from -0.99 to
		// 0.99.
		float MARKERSIZE = 0.99f;
		var x = Mathf.Lerp(-ForegroundRegularWidth * 0.5f * MARKERSIZE, ForegroundRegularWidth*0.5f * MARKERSIZE, percent);
		var pos = marker.transform.localPosition;
		pos.x = x;
		marker.transform.localPosition = pos;
	}

	internal void Show()
	{
		Background.renderer.enabled = true;
		Foreground.renderer.enabled = true;
	}
}

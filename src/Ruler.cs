/*
 * Stretches this object every frame, in edit mode too, into a bar 10 units wide and Speed times
 * TimeInSeconds long, along the vertical or horizontal axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Ruler : MonoBehaviour {
	public float Speed;
	public float TimeInSeconds;
	public bool IsVertical;

	[ExecuteInEditMode]
	void Update() {
		float distance = TimeInSeconds * Speed;
		Vector3 scale = transform.localScale;

		if (IsVertical)
		{
			scale.x = 10;
			scale.y = distance;
		}
		else
		{
			scale.x = distance;
			scale.y = 10;
		}
		transform.localScale = scale;
		Debug.Log ("update");
	}
}

using UnityEngine;

public class ScreenRotation : MonoBehaviour {
	/// <summary>
	/// Holds a nullable rotation value; SetupAutoRotation does nothing here.
	/// </summary>
	private float? lastRotation;

	// Use this for initialization
	void Start () {
		SetupAutoRotation ();
	}

	private void SetupAutoRotation ()
	{
	}	
}

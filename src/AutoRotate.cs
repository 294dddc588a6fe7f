using UnityEngine;

/// <summary>
/// Carries two settings that nothing in this class reads.
/// </summary>
public class AutoRotate : MonoBehaviour
{
    public float offsetRotation;
    public bool instantSnap;
    // Use this for initialization
    void Start ()
    {

	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}

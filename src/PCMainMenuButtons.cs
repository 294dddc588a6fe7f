using UnityEngine;

public class PCMainMenuButtons : MonoBehaviour {

    public GameObject Background;
    public GameObject TopButton;

    public Material BackgroundPC;

	// Use this for initialization
	void Start ()
    {
        // Swaps in the PC background material at start.
        Background.renderer.material = BackgroundPC;        
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

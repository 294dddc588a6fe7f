using UnityEngine;
using System.Collections.Generic;

public class LevelStars : MonoBehaviour {

    public string LevelName;

    // COMES FROM THE INSPECTOR
    public List<Material> StarMaterials;

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    internal void UpdateState()
    {
        int maxStars = SaveGameManager.Instance.GetMaxStars(this.LevelName);

        // Zero stars or a locked level hides the stars.
        bool showStars = maxStars > 0 && SaveGameManager.Instance.IsLevelUnlocked(this.LevelName);

        this.renderer.enabled = showStars;
        
        // A count of n picks material n-1, so the list needs as many entries as the highest star
        // count.
        if (showStars)
            this.renderer.sharedMaterial = this.StarMaterials[maxStars - 1];
    }
}

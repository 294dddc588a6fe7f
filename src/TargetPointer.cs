using UnityEngine;

public class TargetPointer : PoolObject {

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

	}

    /// <summary>
    /// Plays the removal animation rather than removing at once.
    /// </summary>
    public void Remove() {
        if (animation != null) {
            animation.Play();
        }
    }

    /// <summary>
    /// Delegates to the inherited pool Destroy().
    /// </summary>
    public void Kill() {
        Destroy();
    }

}

/*
 * Places a shadow above, to the right of and slightly forward of its parent every frame, and
 * destroys it under low quality.
 */
using UnityEngine;

public class StationaryShadow : MonoBehaviour {

	public float Height = 0;

	// Use this for initialization
	void Start () {
        UpdatePosition();

        if(QualityHelper.IsLowQuality()) {
            Destroy(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
        UpdatePosition();
	}

    void UpdatePosition() {
        // With no parent, or an inactive parent, the shadow keeps its last position.
        if (transform.parent == null || !transform.parent.gameObject.active) {
            return;
        }

        // A Height of 0 means the default of 3, so a Height of 2 puts the shadow 2 up, 2 right and
        // 0.5 forward.
        float height = 3f;
        if (Height != 0) {
            height = Height;
        }

        transform.position = transform.parent.position + Vector3.up * height 
                                + Vector3.right * height + Vector3.forward * 0.5f;
    }
}

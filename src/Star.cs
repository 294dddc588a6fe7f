/*
 * Shows a star as full by giving it the FullStar material, turning its renderer on, refreshing its
 * render queue and playing any attached animation.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	public Material EmptyStar;
	public Material FullStar;

	SetRenderQueue renderQueue;

	// Use this for initialization
	void Start () {
        // ShowFull uses this cached component, so ShowFull must not run before Start.
        renderQueue = GetComponent<SetRenderQueue>();
	}
	
	// Update is called once per frame
	void Update () {
	}

	internal void ShowEmpty() {
    }

	internal void ShowFull() {
        renderer.material = FullStar;
        renderer.enabled = true;
        renderQueue.UpdateRenderQueue();

        if (animation != null) {
            animation.Play();
        }
    }
}

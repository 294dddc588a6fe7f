/*
 * Shows a finger marker that follows mouse presses; it starts off and is toggled with F only when
 * StartButton.DEBUG_ALLOWUNLOCK is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowFinger : MonoBehaviour
{
    public GameObject FingerPrefab;
    List<GameObject> FingerObjects = new List<GameObject>();

    bool isEnabled = false;

    void Start()
    {
        // One instance is created here and reused; Update drives its first child's renderer and
        // animation.
        FingerObjects.Add(GameObject.Instantiate(FingerPrefab) as GameObject);
    }

    void Update()
    {
        if (StartButton.DEBUG_ALLOWUNLOCK && Input.GetKeyDown(KeyCode.F))
        {
            isEnabled = !isEnabled;
        }

        if (!isEnabled)
        {
            return;
        }
        
        var finger = FingerObjects[0];
        
        var camera = Camera.main;
        var fingerChild = finger.transform.GetChild(0);

        if (Input.GetMouseButton(0))
        {
            
            // Moves the marker to the pressed world point with z set to 0. Releasing the button
            // plays the child animation, and nothing here hides the marker again.
            var worldPos = camera.ScreenToWorldPoint(Input.mousePosition);
            worldPos.z = 0f;

            finger.transform.position = worldPos;

            fingerChild.renderer.enabled = true;
            fingerChild.renderer.material.color = Color.white;
        }

        if (Input.GetMouseButtonUp(0))
        {
            fingerChild.animation.Play();
        }

    }
}

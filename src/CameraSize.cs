/*
 * Draws two fixed-size wire rectangles in the editor, one red and one yellow, both centred on the
 * main camera's position.
 */
using UnityEngine;

public class CameraSize : MonoBehaviour
{

    private void OnDrawGizmos()
    {
        Camera mainCam = Camera.main;

        Vector2 size = new Vector2(960, 640);
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(mainCam.transform.position, new Vector3(size.x, size.y, 0));

        Gizmos.color = Color.yellow;
        Vector2 size2 = new Vector2(906, 679.5f);
        Gizmos.DrawWireCube(mainCam.transform.position, new Vector3(size2.x, size2.y, 0));
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Turns the mouse into the game's input messages; one per scene. A left or right press sends
/// OnClick to the objects under the mouse, front to back, until one consumes it. The first of them
/// that does not refuse gets that press's OnMove each frame while it is held, and its OnUp on
/// release, wherever the mouse is then.
/// </summary>
public class ClickDispatcher : MonoBehaviour
{
    private int button = -1;
    private GameObject mover;

    void Update()
    {
        if (button < 0)
        {
            button = Input.GetMouseButtonDown(0) ? 0 : Input.GetMouseButtonDown(1) ? 1 : -1;
            if (button < 0)
            {
                return;
            }
            Press();
        }

        if (Input.GetMouseButtonUp(button))
        {
            var upInfo = new OnUpInfo { rightClick = button == 1 };
            var upMover = mover;
            button = -1;
            mover = null;
            if (upMover != null)
            {
                upMover.SendMessage("OnUp", upInfo, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (mover != null)
        {
            mover.SendMessage("OnMove", new OnMoveInfo { position = GetWorldPosition() }, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Press()
    {
        var info = new OnClickInfo { position = GetWorldPosition(), rightClick = button == 1 };
        foreach (var hitObject in GetObjectsUnderMouse())
        {
            info.DontSelectAsMover = false;
            hitObject.SendMessage("OnClick", info, SendMessageOptions.DontRequireReceiver);
            if (mover == null && !info.DontSelectAsMover)
            {
                mover = hitObject;
            }
            if (info.Consumed)
            {
                return;
            }
        }
    }

    /// <summary>
    /// The objects with an OnClick method whose colliders are under the mouse: cameras by depth,
    /// highest first, then nearest first along each camera's ray, each object once.
    /// </summary>
    private static List<GameObject> GetObjectsUnderMouse()
    {
        var objects = new List<GameObject>();
        foreach (var camera in Camera.allCameras.OrderByDescending(c => c.depth))
        {
            var hits = Physics.RaycastAll(camera.ScreenPointToRay(Input.mousePosition), float.PositiveInfinity);
            foreach (var hit in hits.OrderBy(h => h.distance))
            {
                var hitObject = hit.collider.gameObject;
                if (!objects.Contains(hitObject) && HasOnClick(hitObject))
                {
                    objects.Add(hitObject);
                }
            }
        }
        return objects;
    }

    private static bool HasOnClick(GameObject hitObject)
    {
        return hitObject.GetComponents(typeof(MonoBehaviour)).Any(c => c.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
    }

    /// <summary>
    /// The mouse on the main camera's world plane z = 0.
    /// </summary>
    private static Vector3 GetWorldPosition()
    {
        var position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        position.z = 0;
        return position;
    }
}

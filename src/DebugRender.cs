using UnityEngine;

/// <summary>
/// Debug drawing in the scene view.
/// </summary>
public static class DebugRender
{
    /// <summary>
    /// Draws the twelve edges of the box: each corner is joined to the corners one axis away.
    /// </summary>
    public static void DrawAABB(Vector3 min, Vector3 max)
    {
        for (int corner = 0; corner < 8; corner++)
        {
            for (int axis = 1; axis < 8; axis <<= 1)
            {
                if ((corner & axis) == 0)
                {
                    Debug.DrawLine(GetCorner(min, max, corner), GetCorner(min, max, corner | axis));
                }
            }
        }
    }

    private static Vector3 GetCorner(Vector3 min, Vector3 max, int corner)
    {
        return new Vector3((corner & 1) == 0 ? min.x : max.x, (corner & 2) == 0 ? min.y : max.y, (corner & 4) == 0 ? min.z : max.z);
    }
}

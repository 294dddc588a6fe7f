using UnityEngine;

/// <summary>
/// Draws its renderer in a fixed render queue. A new material starts in its shader's queue, so
/// callers run UpdateRenderQueue after each material swap.
/// </summary>
public class SetRenderQueue : MonoBehaviour
{
    public int RenderQueue;

    public void UpdateRenderQueue()
    {
        renderer.material.renderQueue = RenderQueue;
    }
}

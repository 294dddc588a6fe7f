/*
 * Restart button: a press shows PressedMaterial and consumes the click, and the release shows
 * every "Loading"-tagged renderer, then reloads the current scene by name.
 */
using UnityEngine;

public class ReplayButton : MonoBehaviour 
{
    public Material NormalMaterial;
    public Material PressedMaterial;

    void OnUp(OnUpInfo info)
    {
        var loadings = GameObject.FindGameObjectsWithTag("Loading");
        foreach (var loading in loadings)
        {
            loading.renderer.enabled = true;
        }

        Application.LoadLevel(Application.loadedLevelName);
    }

    void OnClick(OnClickInfo info)
    {
        renderer.material = PressedMaterial;
        // Reapplies the render queue after the material swap, if a SetRenderQueue is attached.
        var renderQueue = GetComponent<SetRenderQueue>();
        if (renderQueue != null)
        {
            renderQueue.UpdateRenderQueue();
        }

        info.Consumed = true;
    }
}

/*
 * Button that leaves a running or finished game for the main menu. Its material depends on whether
 * the shared GameWorldView reports game over, and OnClick swaps in the clicked variant. OnUp
 * records the outcome in PlayerPrefHelper, shows each "Loading"-tagged renderer and loads the
 * MainMenu scene.
 */
using UnityEngine;

public class MenuButton : MonoBehaviour
{
    private GameWorldView gameWorld;

    public Material GameOverMaterial;
    public Material GameOverClickedMaerial;
    public Material GameRunningMaterial;
    public Material GameRunningClickedMaterial;

	// Use this for initialization
	void Start () {
        gameWorld = GameWorldView.GameWorldStatic;
	}

    /// <summary>
    /// Unity runs OnEnable before Start, so the world view is fetched here as well; otherwise
    /// UpdateMaterial would read a null gameWorld on the first enable.
    /// </summary>
    void OnEnable()
    {
        gameWorld = GameWorldView.GameWorldStatic;
        UpdateMaterial();
    }

    private void UpdateMaterial()
    {
        if (gameWorld.GameOver)
        {
            renderer.material = GameOverMaterial;
        }
        else
        {
            renderer.material = GameRunningMaterial;
        }

        UpdateRenderQueue();
    }

    private void UpdateMaterialClicked()
    {
        if (gameWorld.GameOver)
        {
            renderer.material = GameOverClickedMaerial;
        }
        else
        {
            renderer.material = GameRunningClickedMaterial;
        }

        UpdateRenderQueue();
    }

    /// <summary>
    /// A material swap can lose the render order, so an attached SetRenderQueue, if present,
    /// reapplies its queue.
    /// </summary>
    private void UpdateRenderQueue()
    {
        var renderQueue = GetComponent<SetRenderQueue>();
        if (renderQueue != null)
        {
            renderQueue.UpdateRenderQueue();
        }
    }

    void OnUp(OnUpInfo info)
    {
        Screen.showCursor = true;

        PlayerPrefHelper.ComingFromInGame = true;

        var loadings = GameObject.FindGameObjectsWithTag("Loading");
        foreach (var loading in loadings)
        {
            loading.renderer.enabled = true;
        }

        // A win needs both a finished game and a world that says the player did not lose; leaving
        // mid-game stores false.
        PlayerPrefHelper.PlayerWon = !gameWorld.World.DidPlayerLose() && gameWorld.GameOver;

        Application.LoadLevel("MainMenu");
    }

    void OnClick(OnClickInfo info)
    {
        UpdateMaterialClicked();
        info.Consumed = true;
    }
}

/*
 * Short-lived tutorial label on a player craft. Init sets its lifetime in seconds, snaps it to the
 * craft's position and picks MultipleLaunchesMaterial or ReloadMaterial. After that it is hidden
 * and its countdown stops while paused. It destroys itself when the time runs out or the craft is
 * gone.
 */
using BattleGroupModel;
using UnityEngine;

public class SingleShipTutorial : MonoBehaviour
{
    public Material MultipleLaunchesMaterial;
    public Material ReloadMaterial;
    private PlayerCraftView Parent;
    private GameWorldView gameWorld;
    private float? destroyTime = null;
    private Transform child;

	// Use this for initialization
    void Start()
    {
        gameWorld = GameWorldView.GameWorldStatic;
        // In vertical-movement mode the label drops 20 units in local y.
        if (gameWorld.VerticalMovement)
        {
            var pos = transform.localPosition;
            pos.y -= 20;
            transform.localPosition = pos;
        }
    }

	// Use this for initialization
    public void Init(PlayerCraftView parent, bool isMultipleLaunch, float lifetime)
    {
        gameWorld = GameWorldView.GameWorldStatic;
        destroyTime = lifetime;
        Parent = parent;
        child = this.transform.GetChild(0);
        this.transform.position = Parent.transform.position;
	    
        if (isMultipleLaunch)
	    {
	        child.renderer.material = MultipleLaunchesMaterial;
	    }
        else
        {
            child.renderer.material = ReloadMaterial;
        }
	}

    // Update is called once per frame
	void Update ()
	{
	    if (Parent == null)
	    {
	        Destroy(this.gameObject);
	        return;
	    }

	    child.renderer.enabled = !gameWorld.IsPaused;

        if (gameWorld.IsPaused)
        {
            return;
        }
	    if (destroyTime != null)
	    {
	        destroyTime -= Time.deltaTime;
	    }

	    // A lifetime of 3 at 60 fps, about 0.0167 s a frame, reaches zero after about 180 unpaused
	    // frames.
	    if (destroyTime <= 0)
	    {
	        Destroy(this.gameObject);
	    }
	}
}

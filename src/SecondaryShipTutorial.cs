/*
 * Tutorial marker that follows a player craft. It switches to SecondaryShootMaterial while the
 * craft's GetWeapon1 weapon is the selected weapon and can hit the first aim point. It hides while
 * paused, and once SetDestroyTime starts a countdown, it calls SecondaryTutorialRanOutOfTime and
 * removes itself at zero. It also removes itself once the craft is gone.
 */
using System;
using BattleGroupModel;
using UnityEngine;
using Collider2D = BattleGroupModel.Collider2D;

public class SecondaryShipTutorial : MonoBehaviour
{
    public Material SecondaryMaterial;
    public Material SecondaryShootMaterial;
    public PlayerCraftView Parent;
    private GameWorldView gameWorld;
    private float? destroyTime = null;

	// Use this for initialization
	void Start ()
	{
	    gameWorld = GameWorldView.GameWorldStatic;
        UpdateVerticalPos();
        child = transform.GetChild(0);
	    renderQueue = child.GetComponent<SetRenderQueue>();
	}

    void UpdateVerticalPos()
    {
        // In vertical-movement mode the marker sits 100 left of and 120 above the craft at z -50;
        // otherwise it stays on the craft's position.
        if (gameWorld.VerticalMovement)
        {
            var position = Parent.transform.position;
            position.x -= 100;
            position.y += 120;
            position.z = -50;
            transform.position = position;
        }
    }

    SetRenderQueue renderQueue;
    Transform child;

    // Update is called once per frame
	void Update ()
	{
	    if (Parent == null)
	    {
            Destroy(gameObject);
            return;
	    }

	    // Returning here also freezes the countdown while paused.
	    if (gameWorld.IsPaused)
	    {
	        child.renderer.enabled = false;
	        return;
	    }

	    child.renderer.enabled = true;

        // destroyTime stays null until SetDestroyTime is called, so before that the marker lasts
        // as long as the craft.
        if (destroyTime != null)
        {
            destroyTime -= Time.deltaTime;
        }

        transform.position = Parent.transform.position;
        UpdateVerticalPos();

        // With no aims, the shoot material is never chosen.
        var canHitAimPoint = gameWorld.currentAims.Count <= 0 ? false : ( Parent.GetWeapon1().CanFire(gameWorld.currentAims[0].Position.ToVector2Pos()) == FireAtPositionResult.CanHitTarget);
        var shouldUseShootMaterial = Parent.GetWeapon1() == gameWorld.currentWeapon && canHitAimPoint;

        if (shouldUseShootMaterial)
	    {
	        child.renderer.material = SecondaryShootMaterial;
	    }
        else
        {
            child.renderer.material = SecondaryMaterial;
        }

        if (renderQueue != null)
        {
            renderQueue.UpdateRenderQueue();
        }

	    if (destroyTime != null && destroyTime <= 0)
	    {
            gameWorld.SecondaryTutorialRanOutOfTime();
	        Destroy(this.gameObject);
	    }
	}

    internal void SetDestroyTime(int time)
    {
        destroyTime = time;
    }
}

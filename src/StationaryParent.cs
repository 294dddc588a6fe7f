/*
 * Moves its object against the player ship's velocity, so its children look fixed in the world
 * while the ship travels. FixedUpdate steps a base position each physics tick, and Update draws
 * that position pushed ahead by the time since the last tick. Both stop moving while the game is
 * paused.
 */
using UnityEngine;

public class StationaryParent : MonoBehaviour {

    GameWorldView gameWorld;
    Vector3 velocity;

    Vector3 thisFrame;

    // Use this for initialization
    void Start () {
        gameWorld = GameWorldView.GameWorldStatic;
        thisFrame = transform.position;
	}
	
	void FixedUpdate () {
        if (gameWorld.IsPaused) {
            return;
        }

        // With a velocity of (2,0,0) and a step of 0.02, the base position moves 0.04 in the
        // negative x direction each tick.
        thisFrame -= gameWorld.GetPlayerShipVelocity() * Time.fixedDeltaTime;
	}

    void Update() {
        transform.position = GetLerpedPosition();
    }

    protected Vector3 GetLerpedPosition() {
        if(gameWorld.IsPaused) {
            return thisFrame;
        }

        return thisFrame - (gameWorld.GetPlayerShipVelocity() * gameWorld.timeSinceLastFixedUpdate);
    }

    public void AddChild(Transform child, Vector3 position) {
        // Gap between the drawn position and the base position, added so the child lines up with
        // where the parent is drawn now.
        Vector3 offset = transform.position - thisFrame;

        child.parent = transform;
        child.position = position + offset;
    }
}

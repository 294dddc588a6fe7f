using UnityEngine;

public class Turret : MonoBehaviour {

	GameWorldView gameWorld;

	// Use this for initialization
	void Start () {
        gameWorld = GameWorldView.GameWorldStatic;
	}

	public void OnClick(OnClickInfo info) {
        gameWorld.TurretDirectlyClicked = true;
        // Requires the parent to carry a PlayerCraftView.
        bool selectNewTarget = transform.parent.GetComponent<PlayerCraftView>().SelectWeapon(this);

        // This applies whether the weapon was selected or deselected.
        info.DontSelectAsMover = true; //if we clicked our own turret, it shouldn't move
        // A false result means the weapon was deselected, so the click is consumed.
        if (!selectNewTarget) {
            info.Consumed = true;   //don't select a new target because we're deselecting this weapon
        }
    }
}

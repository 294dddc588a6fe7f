/*
 * Help label for a ship. Init picks one of NormalMaterials by weapon family and shows it on the
 * child named NormalChild. Each Update places the label 15 units along -z from the parent, shifted
 * along the parent's up axis by the chosen placement. The label destroys itself once its parent is
 * gone.
 */
using System.Collections.Generic;
using BattleGroupModel;
using UnityEngine;

public class ShipTutorial : MonoBehaviour
{
    public List<Material> NormalMaterials;
    private GameObject normalChild;
    private int? materialIndex = null;
    private GameWorldView gameWorld;
    private Transform parent;
    private bool flipForced;
    private ShipHelpPlacement shipHelpPlacement;

	// Use this for initialization
    public void Init(WeaponType weaponType, Transform parent, bool flip, ShipHelpPlacement shipHelpPlacement)
    {
        gameWorld = GameWorldView.GameWorldStatic;
        this.parent = parent;
        this.shipHelpPlacement = shipHelpPlacement;

        flipForced = flip;

	    // A weapon type outside the switch gives null, and Init stops before finding or showing
	    // the child.
	    materialIndex = GetMaterialIndex(weaponType);
        if (materialIndex == null)
        {
            return;
        }

        normalChild = transform.Find("NormalChild").gameObject;
        // Indexes run from 0 to 4, so NormalMaterials needs five entries to cover rockets.
        normalChild.renderer.material = NormalMaterials[materialIndex.Value];
        normalChild.renderer.enabled = true;

        // Places the label at once instead of waiting for the next frame.
        Update();
	}

    private int? GetMaterialIndex(WeaponType weaponType)
    {
        // Standard, burst and target share 0, the two missiles 1, the four bombs 2, torpedo 3 and
        // rocket 4.
        switch (weaponType)
        {
            case WeaponType.STANDARD:
            case WeaponType.BURST:
            case WeaponType.TARGET:
                return 0;
            case WeaponType.CRUISE_MISSILE:
            case WeaponType.GUIDED_MISSILE:
                return 1;
            case WeaponType.BOMB_LONG:
            case WeaponType.BOMB_SHORT:
            case WeaponType.BOMB_MEDIUM:
            case WeaponType.BOMB_CLUSTER:
                return 2;
            case WeaponType.TORPEDO:
                return 3;
            case WeaponType.ROCKET:
                return 4;
                
        }

        return null;
    }

    // Update is called once per frame
	public void Update ()
	{
	    if (parent == null)
	    {
	        Destroy(gameObject);
            return;
	    }

	    var depthOffset = Vector3.back * 15;

        Vector3 offset = GetOffsetFromPlacement();

	    transform.position = parent.position + depthOffset + offset;
	}

    private Vector3 GetOffsetFromPlacement()
    {
        float heightPixels = 80;
        float heightPixelsLower = 120;
        // Offsets follow the parent's up axis, so they turn with it; with up = (0, 1, 0),
        // LOWER_ON_SCREEN gives (0, -120, 0), and any other placement gives zero.
        switch (shipHelpPlacement)
        {
            case ShipHelpPlacement.HIGH_ON_SCREEN:
                return parent.up * heightPixels;
            case ShipHelpPlacement.LOW_ON_SCREEN:
                return parent.up * -heightPixels;
            case ShipHelpPlacement.LOWER_ON_SCREEN:
                return parent.up*-heightPixelsLower;
            case ShipHelpPlacement.HIGHER_ON_SCREEN:
                return parent.up * heightPixelsLower;
        }

        return Vector3.zero;
    }
}

/*
 * Shows an icon for a weapon. It maps each weapon type to one of four materials and hides the
 * renderer for types with no mapping.
 */
using System.Collections.Generic;
using BattleGroupModel;
using UnityEngine;

public class WeaponImage : MonoBehaviour
{
    /// <summary>
    /// Indexed by MaterialType values, so the list order must follow that enum.
    /// </summary>
    public List<Material> WeaponMaterials;

    internal void Init(WeaponType weaponType)
    {
        Material mat = GetMaterialForType(weaponType);
        
        // Any weapon type outside the cases below gives null, which hides the image.
        if (mat == null)
        {
            renderer.enabled = false;
        }
        else
        {
            renderer.enabled = true;
            renderer.material = mat;
        }
    }

    internal Material GetMaterialForType(WeaponType weaponType)
    {
        // Several weapon types share one material, for example MINE and MISSILE both use the
        // Plasma entry.
        switch (weaponType)
        {
            case WeaponType.CANNON:
            case WeaponType.MINE:
            case WeaponType.ENERGY:
            case WeaponType.MISSILE:
                return WeaponMaterials[(int)MaterialType.Plasma];
            case WeaponType.FRAGBOMB:
            case WeaponType.CHARGEDCANNON:
                return WeaponMaterials[(int)MaterialType.Ion];
            case WeaponType.BFG:
            case WeaponType.BEAM:
                return WeaponMaterials[(int)MaterialType.Gauss];
            case WeaponType.LASER:
            case WeaponType.LASER_STRAIGHT:
            case WeaponType.BLADE:
            case WeaponType.SINGULARITY:
                return WeaponMaterials[(int)MaterialType.Beam];
            default:
                return null;
        }
    }
}

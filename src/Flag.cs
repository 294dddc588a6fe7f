/*
 * Picks the flag material by the country's enum value, so FlagMaterials must follow the order of
 * PlayerCraftCountry.
 */
using UnityEngine;
using System.Collections.Generic;
using BattleGroupModel;
public class Flag : MonoBehaviour {

    public List<Material> FlagMaterials;

    internal void Init(PlayerCraftCountry playerCraftCountry)
    {
        this.renderer.material = this.FlagMaterials[(int)playerCraftCountry];
    }
}

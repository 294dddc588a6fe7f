using BattleGroupModel;
using UnityEngine;

/// <summary>
/// The range cone drawn for a defence gun: its image and the weapon it shows.
/// </summary>
public class DamageCone : MonoBehaviour
{
    public GameObject image;
    public IPlayerWeapon Weapon;
}

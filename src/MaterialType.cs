/// <summary>
/// Weapon image materials, by index into WeaponImage.WeaponMaterials.
/// </summary>
public enum MaterialType
{
    Plasma,
    Ion,
    Gauss,
    Beam
}

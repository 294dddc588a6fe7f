using BattleGroupModel;

/// <summary>
/// The view of a player projectile: a missile, a shell, or a jet or helicopter sent out from a
/// ship. Each kind has its own launch and impact sounds.
/// </summary>
public class PlayerProjectileView : GameObjectView<IPlayerProjectile>
{
    public override RenderLayer RenderLayer
    {
        get { return RenderLayer.Missiles; }
    }

    public override void Init()
    {
        base.Init();
        var weaponData = Model.WeaponData;
        if (weaponData.IsMissile())
        {
            AudioHelper.PlayMissileLaunch(gameObject);
            GameWorldView.RadioChatterStatic.MissileFired();
        }
        else if (weaponData.IsGun())
        {
            AudioHelper.PlayNavalGunShot(gameObject, weaponData.WeaponType);
        }
        else if (weaponData.IsJet())
        {
            AudioHelper.PlayHarrierTakeoff();
            AudioHelper.PlayHarrierTakeoffVO();
        }
        else if (weaponData.IsHelicopter())
        {
            AudioHelper.PlayHeliTakeoff();
            AudioHelper.PlayHeliTakeOffVO();
        }
    }

    internal override void UpdateFromModel()
    {
        base.UpdateFromModel();
        transform.right = Model.Forward.ToVector3();
    }

    /// <summary>
    /// The projectile is removed where it strikes: a jet fires there, a helicopter drops a depth
    /// charge.
    /// </summary>
    public override void Kill()
    {
        var weaponData = Model.WeaponData;
        if (weaponData.IsJet())
        {
            AudioHelper.PlayHarrierFire(transform.position);
        }
        else if (weaponData.IsHelicopter())
        {
            AudioHelper.PlayLynxDepthCharge(transform.position);
        }
        SpawnExplosion(weaponData.IsGun() ? HitType.Direct : HitType.Explosion, transform.position, true);
        base.Kill();
    }
}

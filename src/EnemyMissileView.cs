/*
 * Missile or torpedo is decided from the model's GameObjectType on each use: Missile means a
 * missile, and every other type is handled as a torpedo for the render layer, the launch sound and
 * the effect on removal.
 */
using BattleGroupModel;

/// <summary>
/// The view of an enemy missile or torpedo, turned along its heading, with its launch sound.
/// </summary>
public class EnemyMissileView : GameObjectView<IEnemyMissile>
{
    public override RenderLayer RenderLayer
    {
        get { return IsMissile ? RenderLayer.Missiles : RenderLayer.EnemyTorpedos; }
    }

    private bool IsMissile
    {
        get { return Model.GameObjectType == GameObjectType.Missile; }
    }

    public override void Init()
    {
        base.Init();
        if (IsMissile)
        {
            AudioHelper.PlayEnemyMissileLaunch(gameObject);
        }
        else
        {
            AudioHelper.PlayEnemyTorpedoLaunch(gameObject);
        }
    }

    internal override void UpdateFromModel()
    {
        base.UpdateFromModel();
        transform.right = Model.Forward.ToVector3();
    }

    public override void Kill()
    {
        // A missile ends in an explosion sound and a torpedo in a splash, and both show the pooled
        // explosion effect.
        SpawnExplosion(IsMissile ? HitType.Explosion : HitType.Splash, transform.position, true);
        base.Kill();
    }
}

using BattleGroupModel;

/// <summary>
/// The view of an enemy craft, turned along its heading. An aircraft is announced by the jet sound
/// and breaks up when it goes.
/// </summary>
public class EnemyCraftView : GameObjectView<IEnemyCraft>
{
    public override RenderLayer RenderLayer
    {
        get { return Model.GameObjectType == GameObjectType.Air ? RenderLayer.EnemyAircraft : RenderLayer.EnemyShips; }
    }

    public override void Init()
    {
        base.Init();
        if (Model.GameObjectType == GameObjectType.Air)
        {
            AudioHelper.PlayJetAppears(gameObject);
        }
    }

    internal override void UpdateFromModel()
    {
        base.UpdateFromModel();
        transform.right = Model.Forward.ToVector3();
    }

    public override void Kill()
    {
        if (Model.GameObjectType == GameObjectType.Air)
        {
            AudioHelper.PlayJetBreakup(transform.position);
        }
        SpawnExplosion(HitType.Explosion, transform.position, true);
        base.Kill();
    }
}

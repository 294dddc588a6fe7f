using BattleGroupModel;
using UnityEngine;
using Vector2 = BattleGroupModel.Vector2;

/// <summary>
/// Base of the views of model objects. The view follows the model's position, interpolated
/// between the fixed steps of the simulation, at the depth of its render layer.
/// </summary>
public abstract class GameObjectView<T> : PoolObject, IGameObjectView where T : class, IGameObject
{
    public PoolObject ExplosionPrefab;

    private T model;
    private Vector2 lastPosition;
    private Vector2 thisPosition;
    private Vector3 positionDifference;

    public T Model
    {
        get { return model; }
        internal set
        {
            model = value;
            lastPosition = value.Position;
            thisPosition = value.Position;
        }
    }

    public abstract RenderLayer RenderLayer { get; }

    public override void Init()
    {
        base.Init();
        UpdateFromModel();
        positionDifference = Vector3.zero;
    }

    /// <summary>
    /// Runs when the model removes the object. The view goes back to its pool.
    /// </summary>
    public virtual void Kill()
    {
        Destroy();
    }

    /// <summary>
    /// Runs after each fixed step of the simulation.
    /// </summary>
    internal void FixedStep()
    {
        lastPosition = thisPosition;
        thisPosition = model.Position;
    }

    /// <summary>
    /// Runs each frame.
    /// </summary>
    internal virtual void UpdateFromModel()
    {
        var position = GetLerpedPosition(lastPosition, thisPosition).ToVector3Pos(GameWorldView.GetZFromLayer(RenderLayer));
        positionDifference = position - transform.position;
        transform.position = position;
    }

    /// <summary>
    /// The time since the last fixed step as a fraction of the step gives the point between the
    /// last two model positions.
    /// </summary>
    protected virtual Vector2 GetLerpedPosition(Vector2 lastFrame, Vector2 thisFrame)
    {
        float t = Mathf.Clamp01(gameWorld.timeSinceLastFixedUpdate / Time.fixedDeltaTime);
        return lastFrame + (thisFrame - lastFrame) * t;
    }

    /// <summary>
    /// How far the view moved in its last update.
    /// </summary>
    public Vector3 GetPositionDifference()
    {
        return positionDifference;
    }

    /// <summary>
    /// Plays the sound of the hit type and, when showExplosion is set, puts a pooled explosion at
    /// the position.
    /// </summary>
    protected void SpawnExplosion(HitType hitType, Vector3 position, bool showExplosion)
    {
        if (showExplosion)
        {
            gameWorld.InstantiateFromPool(ExplosionPrefab, position, Quaternion.identity);
        }

        switch (hitType)
        {
            case HitType.Explosion:
                AudioHelper.PlayExplosion(position);
                break;
            case HitType.HitExplsion:
                AudioHelper.PlayHitExplosion(position);
                break;
            case HitType.Direct:
                AudioHelper.PlayHitGunImpact(position);
                break;
            case HitType.Splash:
                AudioHelper.PlayUnderExplosion(position);
                break;
        }
    }
}

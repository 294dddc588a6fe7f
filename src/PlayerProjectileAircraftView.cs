using UnityEngine;

/// <summary>
/// A jet or helicopter sent out from a ship. It climbs to FlightHeight in its first second; shadows
/// are offset by the height.
/// </summary>
public class PlayerProjectileAircraftView : PlayerProjectileView, IParentWithHeight
{
    public float FlightHeight = 40;

    private float launchTime;

    public override RenderLayer RenderLayer
    {
        get { return RenderLayer.PlayerProjectileAircraft; }
    }

    public float Height
    {
        get { return Mathf.Min(FlightHeight, (Time.time - launchTime) * FlightHeight); }
    }

    public override void Init()
    {
        launchTime = Time.time;
        base.Init();
    }
}

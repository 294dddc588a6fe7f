/// <summary>
/// Enumerates kinds of hit, one of them marking that no sound plays.
/// </summary>
public enum HitType
{
    NoSound,
    Explosion,
    HitExplsion,
    Direct,
    MissedTarget,
    Masonry,
    Splash
}

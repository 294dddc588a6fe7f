/*
 * Enumerates named render layers for sea, shadows, ships, land, aircraft, projectiles and debris.
 */
using BattleGroupModel;

public enum RenderLayer
{
    None,
    Sea,
    Shadow,
    Ships,
    EnemyShips,
    StationaryObject,
    EnemyLand,
    EnemyAircraft,
    Missiles,
    EnemyTorpedos,
    Debris,
    PlayerProjectileAircraft
}

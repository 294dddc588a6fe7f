namespace BattleGroupModel
{
    /// <summary>
    /// Real ships start at 1: the views index their material lists with (int)type - 1.
    /// </summary>
    public enum PlayerCraftType
    {
        NONE = 0,
        Destroyer,
        Cyclone,
        Armidale,
        Submarine,
        NoSelection
    }

    public enum PlayerCraftCountry
    {
        Australia
    }

    /// <summary>
    /// TheMan is the flagship, WingMan the second ship, Escort a ship the player protects.
    /// </summary>
    public enum PlayerCraftPosition
    {
        TheMan,
        WingMan,
        Escort
    }

    /// <summary>
    /// Names a weapon; each value keys one entry of levels/weapondata.
    /// </summary>
    public enum WeaponType
    {
        NONE = 0,
        NavalGun,
        AutoLoadGun,
        RapidFireGun,
        ClosdeInWeaponSystem,
        STANDARD,
        BURST,
        TARGET,
        CRUISE_MISSILE,
        GUIDED_MISSILE,
        BOMB_LONG,
        BOMB_SHORT,
        BOMB_MEDIUM,
        BOMB_CLUSTER,
        TORPEDO,
        ROCKET,
        CANNON,
        MINE,
        ENERGY,
        MISSILE,
        FRAGBOMB,
        CHARGEDCANNON,
        BFG,
        BEAM,
        LASER,
        LASER_STRAIGHT,
        BLADE,
        SINGULARITY
    }

    /// <summary>
    /// The kind of weapon, which decides how it fires and which projectile view shows it.
    /// </summary>
    public enum WeaponCategory
    {
        Gun,
        Missile,
        DefenceGun,
        Jet,
        Helicopter
    }

    public enum SpecialAbility
    {
        NONE = 0,
        AutoLoad,
        DamageControl,
        DoubleDamage,
        DualFire,
        ECM,
        NoDamage,
        PingForSubmarines
    }

    public enum ShipLengthType
    {
        Small,
        Large1Weapon,
        Large2Weapon,
        LargeDoubleSelection,
        Destroyer
    }

    public enum ShipHelpPlacement
    {
        HIGH_ON_SCREEN,
        HIGHER_ON_SCREEN,
        LOW_ON_SCREEN,
        LOWER_ON_SCREEN
    }

    public enum FireAtPositionResult
    {
        CanHitTarget,
        CannotHitTarget,
        IsSlowOrAlreadyFired
    }

    public enum GameObjectType
    {
        Air,
        Missile,
        Ship,
        Submerged,
        Land,
        Torpedo
    }

    public enum PlayAudioType
    {
        RTB,
        EnemiesDetected1,
        FiftyPercentComplete,
        FinalEnemies,
        Protect
    }

    /// <summary>
    /// One value per medal in levels/medals.
    /// </summary>
    public enum MedalType
    {
        FirstMission,
        AllMissions,
        IntactMission,
        FleetCommander,
        AirDefence,
        MissileShield,
        SubHunter,
        SurfaceWarfare
    }

    /// <summary>
    /// Raised on every hit: the damage applied and where the hit landed (null when unknown).
    /// </summary>
    public delegate void GameObjectDamaged(IGameObject gameObject, int amount, Vector2? damageOrigin);
}

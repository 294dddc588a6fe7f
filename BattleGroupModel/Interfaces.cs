/*
 * Read-only contracts through which the view watches the simulation: game objects, enemies, player
 * projectiles, player ships and weapons, the live object set and ship class data. Enemy,
 * PlayerProjectile and PlayerCraftData implement them, and GameWorld.WorldObjects hands out its
 * internal object set as IWorldObjects. The view reads state through the getters and subscribes
 * with the Add...Listener methods or the listener lists, so it never calls the internal classes
 * directly.
 */
using System;
using System.Collections.Generic;

namespace BattleGroupModel
{
    public interface IGameObject
    {
        Vector2 Position { get; }
        /// <summary>
        /// Enemies start facing (1, 0); a player projectile faces from its launch point toward its
        /// target point.
        /// </summary>
        Vector2 Forward { get; }
        /// <summary>
        /// Enemy.Damage raises this before it checks for a kill, so the killing hit is reported
        /// too.
        /// </summary>
        void AddGameObjectDamagedListener(GameObjectDamaged listener);
    }

    public interface IEnemy : IGameObject
    {
        /// <summary>
        /// Read from the enemy's EnemyCraftData, so missiles and torpedoes report Missile or
        /// Torpedo; PlayerWeaponData.CanTarget filters on it.
        /// </summary>
        GameObjectType GameObjectType { get; }

        /// <summary>
        /// 0 = no aim helper, above 0 = its delay, below 0 = a delay of |value| for an exclusive helper.
        /// </summary>
        float ShowAimpointHelperTime { get; }

        /// <summary>
        /// Where the weapon should fire to hit this enemy, or null when it cannot.
        /// </summary>
        Vector2? GetLaunchPosition(IPlayerWeapon weapon);
    }

    /// <summary>
    /// Has no members; the view tells craft from missiles by which of these two interfaces an
    /// object implements.
    /// </summary>
    public interface IEnemyCraft : IEnemy
    {
    }

    public interface IEnemyMissile : IEnemy
    {
    }

    public interface IPlayerProjectile : IGameObject
    {
        /// <summary>
        /// Its Speed moves the projectile each step, and its CanTarget picks which enemies the
        /// explosion damages.
        /// </summary>
        PlayerWeaponData WeaponData { get; }
    }

    public interface IPlayerCraft : IGameObject
    {
        PlayerCraftType PlayerCraftType { get; }
        IPlayerCraftData PlayerCraftData { get; }
        PlayerCraftPosition PlayerCraftPosition { get; }
        IPlayerWeapon Weapon1 { get; }
        IPlayerWeapon Weapon2 { get; }
        bool Ability1Unlocked { get; }
        bool Ability2Unlocked { get; }
        /// <summary>
        /// An EnemyMissile whose target reaches 0 or less switches to the nearest player ship.
        /// </summary>
        int HitPoints { get; }
        iVector2 Bounds { get; }
        bool Disabled { get; }
        bool FlipHelpPointer { get; }
        ShipHelpPlacement ShipHelpPlacement { get; }
        float TurnTiltAmount { get; }
        /// <summary>
        /// GameWorld plays the Protect call on its first Update when any player ship answers true.
        /// </summary>
        bool IsNPC();
        void AddHitByEMPListener(Action listener);
    }

    public interface IPlayerWeapon
    {
        IPlayerCraft Parent { get; }
        PlayerWeaponData WeaponData { get; }
        WeaponType WeaponType { get; }
        int NumRounds { get; }
        float NormalizedReloadTime { get; }
        bool IsFiring { get; }
        float DamageRadius { get; }
        float? TotalDeviation { get; }
        /// <summary>
        /// The launch point of this weapon's projectiles and the point from which GetLaunchPosition
        /// measures the lead distance.
        /// </summary>
        Vector2 Position { get; }
        Vector2 Forward { get; }
        bool DoubleDamageActivated { get; }
        bool DoubleReloadActivated { get; }
        bool ExpandedAOEActivated { get; }
        bool AimIndicatorEnemyActivated { get; }
        bool AimIndicatorMissilesActivated { get; }
        bool DefenceAbilityActivated { get; }
        /// <summary>
        /// GetLaunchPosition accepts only CanHitTarget; both other results make it return null.
        /// </summary>
        FireAtPositionResult CanFire(Vector2 position);
        FireAtPositionResult FireAtPosition(Vector2 position);
        Vector2 GetSnapDirection(Vector2 direction);
        void SetPlayerMoving(bool isMoving);
        float GetWeaponScale();
        void AddOnCIWSAbouttoFireListeners(Action<IPlayerWeapon, IEnemy> listener);
        void AddOnCIWSFiredListener(Action<IPlayerWeapon, List<IEnemy>> listener);
    }

    public interface IWorldObjects
    {
        List<Action<IPlayerCraft>> PlayerCraftAddedListener { get; }
        List<Action<IPlayerCraft>> PlayerCraftRemovedListener { get; }
        /// <summary>
        /// These lists carry IEnemyCraft while missiles use the separate EnemyMissile lists below.
        /// </summary>
        List<Action<IEnemyCraft>> EnemyAddedListener { get; }
        List<Action<IEnemyCraft>> EnemyRemovedListener { get; }
        List<Action<IEnemyMissile>> EnemyMissileAddedListener { get; }
        List<Action<IEnemyMissile>> EnemyMissileRemovedListener { get; }
        List<Action<IPlayerProjectile>> PlayerProjectileAddedListener { get; }
        List<Action<IPlayerProjectile>> PlayerProjectileRemovedListener { get; }

        /// <summary>
        /// The player ships' velocity in units per second; the world scrolls past the other way.
        /// </summary>
        Vector2 WorldMovement { get; }
        int NumEnemies { get; }
        int NumSubs { get; }
        void AddPlayAudioListener(Action<PlayAudioType> listener);
        void AddPowerupActivatedListener(Action<bool, IPlayerWeapon, SpecialAbility> listener);
    }

    public interface IPlayerCraftData
    {
        string Description { get; }
        int StarsToBuy { get; }
        int Level1XPUnlocksAt { get; }
        int Level2XPUnlocksAt { get; }
        WeaponType Weapon1 { get; }
        WeaponType Weapon2 { get; }
        SpecialAbility SpecialAbility1 { get; }
        SpecialAbility SpecialAbility2 { get; }
        string SpecialAbility1Description { get; }
        string SpecialAbility2Description { get; }
        ShipLengthType ShipLengthType { get; }
        int HullStrength { get; }
        bool HasNavigationLights { get; }
        float ImageYFraction { get; }
        string AttachmentName { get; }
        iVector2 AttachmentPosition { get; }
        bool AttachmentHideOnFire { get; }
        string Attachment2Name { get; }
        iVector2 Attachment2Position { get; }
        bool Attachment2HideOnFire { get; }
        string Attachment3Name { get; }
        iVector2 Attachment3Position { get; }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// A weapon on a player ship. Guns, missiles and aircraft fire a projectile at the point the player picks; a
    /// defence gun is only pointed by the player and fires bursts by itself at enemies in its cone.
    /// </summary>
    internal class PlayerWeapon : IPlayerWeapon
    {
        private readonly GameWorld world;
        private readonly PlayerCraft parent;
        private readonly Vector2 mount;
        private readonly List<Action<IPlayerWeapon, IEnemy>> aboutToFireListeners = new List<Action<IPlayerWeapon, IEnemy>>();
        private readonly List<Action<IPlayerWeapon, List<IEnemy>>> firedListeners = new List<Action<IPlayerWeapon, List<IEnemy>>>();
        private float reloadTime;
        private float firingTime;
        private bool playerMoving;
        private bool burstFiring;
        private PlayerProjectile aircraft;

        public PlayerWeapon(GameWorld world, PlayerCraft parent, PlayerWeaponData weaponData, Vector2 mount)
        {
            this.world = world;
            this.parent = parent;
            this.mount = mount;
            WeaponData = weaponData;
            NumRounds = weaponData.NumRounds;
            Forward = -parent.Forward;
        }

        public IPlayerCraft Parent
        {
            get { return parent; }
        }

        public PlayerWeaponData WeaponData { get; private set; }

        public WeaponType WeaponType
        {
            get { return WeaponData.WeaponType; }
        }

        public int NumRounds { get; private set; }

        /// <summary>
        /// 1 when full, else how far the next round's reload has got, 0..1.
        /// </summary>
        public float NormalizedReloadTime
        {
            get { return NumRounds >= WeaponData.NumRounds ? 1 : reloadTime / WeaponData.ReloadTime; }
        }

        /// <summary>
        /// True inside the firing window after a shot or burst, and while its aircraft is out.
        /// </summary>
        public bool IsFiring
        {
            get { return firingTime > 0 || aircraft != null && !aircraft.Exploded; }
        }

        public float DamageRadius
        {
            get { return WeaponData.DamageRadius * (ExpandedAOEActivated ? 2 : 1); }
        }

        /// <summary>
        /// The spread in degrees either side of the aim, or null for none.
        /// </summary>
        public float? TotalDeviation
        {
            get { return WeaponData.Deviation == 0 ? (float?)null : WeaponData.Deviation; }
        }

        /// <summary>
        /// The ship's position plus the mount offset (the heading is fixed along +X).
        /// </summary>
        public Vector2 Position
        {
            get { return parent.Position + mount; }
        }

        public Vector2 Forward { get; private set; }
        public bool DoubleDamageActivated { get; private set; }
        public bool DoubleReloadActivated { get; private set; }
        public bool ExpandedAOEActivated { get; private set; }

        /// <summary>
        /// No ability sets it.
        /// </summary>
        public bool AimIndicatorEnemyActivated
        {
            get { return false; }
        }

        public bool AimIndicatorMissilesActivated { get; private set; }
        public bool DefenceAbilityActivated { get; private set; }

        internal int Damage
        {
            get { return WeaponData.Damage * (DoubleDamageActivated ? 2 : 1); }
        }

        /// <summary>
        /// Whether a shot at the point would land, without firing: not while the ship is sunk or disabled
        /// (CannotHitTarget) or firing (IsSlowOrAlreadyFired); a defence gun can always be pointed; other weapons
        /// need a round and the point in range.
        /// </summary>
        public FireAtPositionResult CanFire(Vector2 position)
        {
            if (parent.HitPoints <= 0 || parent.Disabled)
            {
                return FireAtPositionResult.CannotHitTarget;
            }
            if (IsFiring)
            {
                return FireAtPositionResult.IsSlowOrAlreadyFired;
            }
            if (WeaponData.IsDefenceGun())
            {
                return FireAtPositionResult.CanHitTarget;
            }
            if (NumRounds == 0 || Vector2.Distance(position, Position) > WeaponData.WeaponRangeAmount)
            {
                return FireAtPositionResult.CannotHitTarget;
            }
            return FireAtPositionResult.CanHitTarget;
        }

        /// <summary>
        /// Fires at the point when CanFire allows it: a defence gun turns to face it; any other weapon uses a
        /// round and launches a projectile at the point, turned by a random angle within TotalDeviation.
        /// </summary>
        public FireAtPositionResult FireAtPosition(Vector2 position)
        {
            var result = CanFire(position);
            if (result != FireAtPositionResult.CanHitTarget)
            {
                return result;
            }
            var direction = position - Position;
            if (WeaponData.IsDefenceGun())
            {
                Forward = GetSnapDirection(direction);
                return result;
            }

            NumRounds--;
            firingTime = WeaponData.FiringTime;
            Forward = direction.Normalized();
            direction = direction.Rotate(world.RandomRange(-WeaponData.Deviation, WeaponData.Deviation));
            var projectile = new PlayerProjectile(world, this, Position + direction);
            if (WeaponData.IsJet() || WeaponData.IsHelicopter())
            {
                aircraft = projectile;
            }
            if (WeaponData.IsMissile())
            {
                GameWorld.GameplayStats.MissilesFired++;
            }
            world.Objects.Add(projectile);
            return result;
        }

        /// <summary>
        /// The direction turned to the nearest multiple of SnapAngle degrees (none for 0), one unit long.
        /// </summary>
        public Vector2 GetSnapDirection(Vector2 direction)
        {
            direction.Normalize();
            if (WeaponData.SnapAngle <= 0)
            {
                return direction;
            }
            double angle = Math.Atan2(direction.Y, direction.X) * 180 / Math.PI;
            float snapped = (float)(Math.Round(angle / WeaponData.SnapAngle) * WeaponData.SnapAngle);
            return new Vector2(1, 0).Rotate(snapped);
        }

        /// <summary>
        /// While the player drags an aim with this weapon, a defence gun holds its fire.
        /// </summary>
        public void SetPlayerMoving(bool isMoving)
        {
            playerMoving = isMoving;
        }

        public float GetWeaponScale()
        {
            return WeaponData.Scale;
        }

        public void AddOnCIWSAbouttoFireListeners(Action<IPlayerWeapon, IEnemy> listener)
        {
            aboutToFireListeners.Add(listener);
        }

        public void AddOnCIWSFiredListener(Action<IPlayerWeapon, List<IEnemy>> listener)
        {
            firedListeners.Add(listener);
        }

        internal void SetAbility(SpecialAbility ability, bool activated)
        {
            switch (ability)
            {
                case SpecialAbility.AutoLoad:
                    DoubleReloadActivated = activated;
                    break;
                case SpecialAbility.DoubleDamage:
                    DoubleDamageActivated = activated;
                    break;
                case SpecialAbility.DualFire:
                    ExpandedAOEActivated = activated;
                    break;
                case SpecialAbility.ECM:
                    AimIndicatorMissilesActivated = activated;
                    DefenceAbilityActivated = activated;
                    break;
                default:
                    DefenceAbilityActivated = activated;
                    break;
            }
        }

        /// <summary>
        /// Runs the firing window and the reload (one round per ReloadTime, twice as fast with AutoLoad); a ready
        /// defence gun starts a burst at the nearest enemy in its cone.
        /// </summary>
        internal void Update(float deltaTime)
        {
            if (firingTime > 0)
            {
                firingTime -= deltaTime;
                if (firingTime <= 0 && burstFiring)
                {
                    EndBurst();
                }
            }
            if (NumRounds < WeaponData.NumRounds)
            {
                reloadTime += deltaTime * (DoubleReloadActivated ? 2 : 1);
                if (reloadTime >= WeaponData.ReloadTime)
                {
                    reloadTime = 0;
                    NumRounds++;
                }
            }
            if (WeaponData.IsDefenceGun() && !IsFiring && NumRounds > 0 && !parent.Disabled && !playerMoving)
            {
                var target = world.Objects.Enemies.Where(InCone).OrderBy(x => Vector2.Distance(x.Position, Position)).FirstOrDefault();
                if (target != null)
                {
                    NumRounds--;
                    firingTime = WeaponData.FiringTime;
                    burstFiring = true;
                    Listeners.Raise(aboutToFireListeners, this, target);
                }
            }
        }

        /// <summary>
        /// At the end of a burst every enemy still in the cone is hit.
        /// </summary>
        private void EndBurst()
        {
            burstFiring = false;
            var hit = world.Objects.Enemies.Where(InCone).ToList();
            foreach (var enemy in hit)
            {
                world.DamageEnemy(enemy, Damage, Position);
            }
            Listeners.Raise(firedListeners, this, hit.Cast<IEnemy>().ToList());
        }

        private bool InCone(Enemy enemy)
        {
            var toEnemy = enemy.Position - Position;
            float distance = toEnemy.Length();
            return WeaponData.CanTarget(enemy.GameObjectType) && distance <= WeaponData.WeaponRangeAmount
                && Vector2.Dot(toEnemy, Forward) >= distance * Math.Cos(WeaponData.ArcAngle * Math.PI / 360);
        }
    }
}

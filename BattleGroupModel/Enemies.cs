using System;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// An enemy craft or missile: its data, hit points and the aim help for the player.
    /// </summary>
    internal abstract class Enemy : WorldObject, IEnemy
    {
        protected readonly GameWorld world;
        private Vector2 velocity;
        private int hitPoints;

        protected Enemy(GameWorld world, EnemyCraftData data, Vector2 position, float showAimpointHelperTime)
        {
            this.world = world;
            Data = data;
            Position = position;
            Forward = new Vector2(1, 0);
            hitPoints = data.HitPoints;
            ShowAimpointHelperTime = showAimpointHelperTime;
        }

        internal EnemyCraftData Data { get; private set; }
        internal bool Removed { get; set; }

        public GameObjectType GameObjectType
        {
            get { return Data.GameObjectType; }
        }

        public float ShowAimpointHelperTime { get; private set; }

        /// <summary>
        /// Where the enemy will be when a projectile fired now arrives (assuming it keeps its velocity), if the
        /// weapon can damage it and fire there; else null.
        /// </summary>
        public Vector2? GetLaunchPosition(IPlayerWeapon weapon)
        {
            if (weapon == null || !weapon.WeaponData.CanTarget(GameObjectType))
            {
                return null;
            }
            var position = Position;
            if (weapon.WeaponData.Speed > 0)
            {
                position = position + velocity * (Vector2.Distance(position, weapon.Position) / weapon.WeaponData.Speed);
            }
            if (weapon.CanFire(position) != FireAtPositionResult.CanHitTarget)
            {
                return null;
            }
            return position;
        }

        /// <summary>
        /// Applies player damage; true when it kills.
        /// </summary>
        internal bool Damage(int amount, Vector2? damageOrigin)
        {
            hitPoints -= amount;
            RaiseDamaged(amount, damageOrigin);
            return hitPoints <= 0;
        }

        internal void Update(float deltaTime)
        {
            var last = Position;
            Move(deltaTime);
            velocity = (Position - last) * (1 / deltaTime);
        }

        protected abstract void Move(float deltaTime);
    }

    /// <summary>
    /// An aircraft, ship, submarine or land battery. Land drifts with the map; the others close on the nearest
    /// player ship to 0.8 of their firing range. Armed crafts launch their weapon every FireInterval while a ship
    /// is in range.
    /// </summary>
    internal class EnemyCraft : Enemy, IEnemyCraft
    {
        private float cooldown;

        public EnemyCraft(GameWorld world, EnemyCraftData data, Vector2 position, float showAimpointHelperTime)
            : base(world, data, position, showAimpointHelperTime)
        {
            cooldown = data.FireInterval / 2;
        }

        protected override void Move(float deltaTime)
        {
            var target = world.NearestPlayerCraft(Position);
            if (GameObjectType == GameObjectType.Land)
            {
                Position = Position - world.Objects.WorldMovement * deltaTime;
            }
            else if (target != null)
            {
                float distance = Vector2.Distance(target.Position, Position) - 0.8f * Data.FireRange;
                MoveTowards(target.Position, Math.Max(0, Math.Min(Data.Speed * deltaTime, distance)));
            }

            cooldown -= deltaTime;
            if (target != null && !world.IsGameOver && !string.IsNullOrEmpty(Data.WeaponName) && cooldown <= 0
                && Vector2.Distance(target.Position, Position) <= Data.FireRange)
            {
                cooldown = Data.FireInterval;
                world.LaunchMissile(this, target);
            }

            // An enemy that has drifted far off the field is gone without a score.
            if (Math.Abs(Position.X) > 800 || Math.Abs(Position.Y) > 600)
            {
                world.Objects.Remove(this);
            }
        }
    }

    /// <summary>
    /// A missile or torpedo homing on a player ship; it hits within the ship's radius and is gone.
    /// </summary>
    internal class EnemyMissile : Enemy, IEnemyMissile
    {
        private PlayerCraft target;

        public EnemyMissile(GameWorld world, EnemyCraftData data, Vector2 position, float showAimpointHelperTime, PlayerCraft target)
            : base(world, data, position, showAimpointHelperTime)
        {
            this.target = target;
        }

        protected override void Move(float deltaTime)
        {
            if (target == null || target.HitPoints <= 0)
            {
                target = world.NearestPlayerCraft(Position);
            }
            if (target == null)
            {
                world.Objects.Remove(this);
                return;
            }
            MoveTowards(target.Position, Data.Speed * deltaTime);
            if (Vector2.Distance(target.Position, Position) <= target.Radius)
            {
                target.Damage(Data.Damage, Position, GameObjectType == GameObjectType.Missile, Data.IsEMP);
                world.Objects.Remove(this);
            }
        }
    }

    /// <summary>
    /// A shell, missile or aircraft flying to its target point, where it damages every enemy its weapon can hit
    /// within the damage radius.
    /// </summary>
    internal class PlayerProjectile : WorldObject, IPlayerProjectile
    {
        private readonly GameWorld world;
        private readonly Vector2 target;
        private readonly int damage;
        private readonly float damageRadius;

        public PlayerProjectile(GameWorld world, PlayerWeapon weapon, Vector2 target)
        {
            this.world = world;
            this.target = target;
            WeaponData = weapon.WeaponData;
            damage = weapon.Damage;
            damageRadius = weapon.DamageRadius;
            Position = weapon.Position;
            Forward = (target - Position).Normalized();
        }

        public PlayerWeaponData WeaponData { get; private set; }

        internal bool Exploded { get; private set; }

        internal void Update(float deltaTime)
        {
            MoveTowards(target, WeaponData.Speed * deltaTime);
            if (Position != target)
            {
                return;
            }
            Exploded = true;
            foreach (var enemy in world.Objects.Enemies.ToArray())
            {
                if (WeaponData.CanTarget(enemy.GameObjectType) && Vector2.Distance(enemy.Position, Position) <= damageRadius + enemy.Data.Radius)
                {
                    world.DamageEnemy(enemy, damage, Position);
                }
            }
            world.Objects.Remove(this);
        }
    }
}

/*
 * Keeps the live player crafts, enemy crafts, enemy missiles and player projectiles in four lists,
 * and raises that kind's added or removed listener list each time one is added or removed. The
 * list is changed first and the listeners are raised second. WorldObject gives every object a
 * position, a heading, its own damage listeners and a step that moves toward a point. Listeners
 * calls a list of delegates synchronously, by index. Enemies go to the craft list or the missile
 * list by their runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// The live objects of a world and the listeners told when they come and go.
    /// </summary>
    internal class WorldObjects : IWorldObjects
    {
        /// <summary>
        /// These lists are read-only references but not read-only contents: Add and Remove below
        /// change them. Because they are internal, other model code can read them directly.
        /// </summary>
        internal readonly List<PlayerCraft> PlayerCrafts = new List<PlayerCraft>();
        internal readonly List<EnemyCraft> EnemyCrafts = new List<EnemyCraft>();
        internal readonly List<EnemyMissile> EnemyMissiles = new List<EnemyMissile>();
        internal readonly List<PlayerProjectile> PlayerProjectiles = new List<PlayerProjectile>();

        /// <summary>
        /// These two lists are private and can only be added to, through AddPlayAudioListener and
        /// AddPowerupActivatedListener. The public listener lists below can be changed directly by
        /// any caller.
        /// </summary>
        private readonly List<Action<PlayAudioType>> playAudioListeners = new List<Action<PlayAudioType>>();
        private readonly List<Action<bool, IPlayerWeapon, SpecialAbility>> powerupActivatedListeners = new List<Action<bool, IPlayerWeapon, SpecialAbility>>();

        public WorldObjects()
        {
            // Each public listener list is created once here, and its setter is private. A
            // reference a caller keeps is therefore always the list that gets raised.
            PlayerCraftAddedListener = new List<Action<IPlayerCraft>>();
            PlayerCraftRemovedListener = new List<Action<IPlayerCraft>>();
            EnemyAddedListener = new List<Action<IEnemyCraft>>();
            EnemyRemovedListener = new List<Action<IEnemyCraft>>();
            EnemyMissileAddedListener = new List<Action<IEnemyMissile>>();
            EnemyMissileRemovedListener = new List<Action<IEnemyMissile>>();
            PlayerProjectileAddedListener = new List<Action<IPlayerProjectile>>();
            PlayerProjectileRemovedListener = new List<Action<IPlayerProjectile>>();
        }

        public List<Action<IPlayerCraft>> PlayerCraftAddedListener { get; private set; }
        public List<Action<IPlayerCraft>> PlayerCraftRemovedListener { get; private set; }
        public List<Action<IEnemyCraft>> EnemyAddedListener { get; private set; }
        public List<Action<IEnemyCraft>> EnemyRemovedListener { get; private set; }
        public List<Action<IEnemyMissile>> EnemyMissileAddedListener { get; private set; }
        public List<Action<IEnemyMissile>> EnemyMissileRemovedListener { get; private set; }
        public List<Action<IPlayerProjectile>> PlayerProjectileAddedListener { get; private set; }
        public List<Action<IPlayerProjectile>> PlayerProjectileRemovedListener { get; private set; }

        /// <summary>
        /// Only code in this assembly can set WorldMovement; this class stores the value but never
        /// reads it.
        /// </summary>
        public Vector2 WorldMovement { get; internal set; }

        public int NumEnemies
        {
            get { return EnemyCrafts.Count; }
        }

        public int NumSubs
        {
            // Counted by scanning the whole craft list on every call. Missiles are never counted.
            get { return EnemyCrafts.Count(x => x.GameObjectType == GameObjectType.Submerged); }
        }

        public void AddPlayAudioListener(Action<PlayAudioType> listener)
        {
            playAudioListeners.Add(listener);
        }

        public void AddPowerupActivatedListener(Action<bool, IPlayerWeapon, SpecialAbility> listener)
        {
            powerupActivatedListeners.Add(listener);
        }

        internal IEnumerable<Enemy> Enemies
        {
            // Lazily yields crafts first, then missiles, straight from the live lists. Adding or
            // removing an enemy while the result is being enumerated makes List's enumerator throw
            // InvalidOperationException.
            get { return EnemyCrafts.Cast<Enemy>().Concat(EnemyMissiles.Cast<Enemy>()); }
        }

        internal void PlayAudio(PlayAudioType type)
        {
            // Listeners run synchronously on the caller's thread. If one throws, the later ones
            // are not called.
            Listeners.Raise(playAudioListeners, type);
        }

        internal void PowerupActivated(bool activated, IPlayerWeapon weapon, SpecialAbility ability)
        {
            Listeners.Raise(powerupActivatedListeners, activated, weapon, ability);
        }

        internal void Add(PlayerCraft craft)
        {
            // The craft is in PlayerCrafts before the listeners run, so they already see it there.
            // There is no duplicate check: adding the same craft twice stores it twice and raises
            // twice.
            PlayerCrafts.Add(craft);
            Listeners.Raise(PlayerCraftAddedListener, craft);
        }

        internal void Remove(PlayerCraft craft)
        {
            // Listeners are raised even when the craft was not in the list, in which case
            // List.Remove just returns false.
            PlayerCrafts.Remove(craft);
            Listeners.Raise(PlayerCraftRemovedListener, craft);
        }

        internal void Add(Enemy enemy)
        {
            // An enemy must be an EnemyCraft or an EnemyMissile. Any other type throws
            // InvalidCastException at the cast below, before any list or listener is touched.
            var craft = enemy as EnemyCraft;
            if (craft != null)
            {
                EnemyCrafts.Add(craft);
                Listeners.Raise(EnemyAddedListener, craft);
                return;
            }
            var missile = (EnemyMissile)enemy;
            EnemyMissiles.Add(missile);
            Listeners.Raise(EnemyMissileAddedListener, missile);
        }

        internal void Remove(Enemy enemy)
        {
            // Removed is set before the list changes and before listeners run. Listeners, and
            // anything still holding the enemy, see it already flagged, even if it was never in a
            // list.
            enemy.Removed = true;
            var craft = enemy as EnemyCraft;
            if (craft != null)
            {
                EnemyCrafts.Remove(craft);
                Listeners.Raise(EnemyRemovedListener, craft);
                return;
            }
            var missile = (EnemyMissile)enemy;
            EnemyMissiles.Remove(missile);
            Listeners.Raise(EnemyMissileRemovedListener, missile);
        }

        internal void Add(PlayerProjectile projectile)
        {
            // Same order as the other Add methods: list first, then listeners, with no duplicate
            // check.
            PlayerProjectiles.Add(projectile);
            Listeners.Raise(PlayerProjectileAddedListener, projectile);
        }

        internal void Remove(PlayerProjectile projectile)
        {
            PlayerProjectiles.Remove(projectile);
            Listeners.Raise(PlayerProjectileRemovedListener, projectile);
        }
    }

    /// <summary>
    /// The position, heading and damage listeners every world object has.
    /// </summary>
    internal abstract class WorldObject : IGameObject
    {
        private readonly List<GameObjectDamaged> damagedListeners = new List<GameObjectDamaged>();

        public Vector2 Position { get; protected set; }
        public Vector2 Forward { get; protected set; }

        public void AddGameObjectDamagedListener(GameObjectDamaged listener)
        {
            damagedListeners.Add(listener);
        }

        /// <summary>
        /// damageOrigin is passed on unchanged, including null, with this object as the first
        /// argument.
        /// </summary>
        protected void RaiseDamaged(int amount, Vector2? damageOrigin)
        {
            // Count is read again on every pass of the loop, so a listener added during the raise
            // is also called in the same raise.
            for (int i = 0; i < damagedListeners.Count; i++)
            {
                damagedListeners[i](this, amount, damageOrigin);
            }
        }

        /// <summary>
        /// Moves up to maxDistance toward the point, turning to face it.
        /// </summary>
        protected void MoveTowards(Vector2 point, float maxDistance)
        {
            // Example: Position (0,0), point (3,4), maxDistance 2 gives distance 5, Forward
            // (0.6,0.8) and a new Position of (1.2,1.6). With maxDistance 10 the position snaps
            // exactly to (3,4) and does not overshoot. When already at the point, it returns
            // before dividing by zero, and Forward keeps its old value.
            var difference = point - Position;
            float distance = difference.Length();
            if (distance <= 0)
            {
                return;
            }
            Forward = difference * (1 / distance);
            Position = distance <= maxDistance ? point : Position + Forward * maxDistance;
        }
    }

    /// <summary>
    /// Raises a listener list synchronously, in the order the listeners were added.
    /// </summary>
    internal static class Listeners
    {
        /// <summary>
        /// Every overload indexes while re-reading Count. Listeners added during a raise run in
        /// that same raise. Removing one during a raise shifts the list and skips the listener
        /// after it.
        /// </summary>
        public static void Raise(List<Action> listeners)
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i]();
            }
        }

        public static void Raise<T>(List<Action<T>> listeners, T arg)
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i](arg);
            }
        }

        public static void Raise<T1, T2>(List<Action<T1, T2>> listeners, T1 arg1, T2 arg2)
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i](arg1, arg2);
            }
        }

        public static void Raise<T1, T2, T3>(List<Action<T1, T2, T3>> listeners, T1 arg1, T2 arg2, T3 arg3)
        {
            for (int i = 0; i < listeners.Count; i++)
            {
                listeners[i](arg1, arg2, arg3);
            }
        }
    }
}

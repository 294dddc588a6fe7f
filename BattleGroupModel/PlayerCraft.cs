/*
 * A player ship is built from a spawn entry and the shared weapon list: it creates up to two
 * weapons and a rest/work cycle for each usable unlocked ability. Each Update counts down EMP
 * disable time, flips ability phases, applies DamageControl repairs and then updates the weapons.
 * An ability takes effect only by setting flags on its bound weapon through SetAbility and by
 * telling world.Objects.PowerupActivated. Damage first filters hits through game-over and the
 * active abilities, then starts any EMP disable, lowers hit points and adds to the score and
 * stats.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// A player ship. It keeps its place and heading (the world scrolls past), takes hits, can be disabled by an
    /// EMP, and cycles its unlocked abilities.
    /// </summary>
    internal class PlayerCraft : WorldObject, IPlayerCraft
    {
        private readonly GameWorld world;
        private readonly PlayerCraftData data;
        private readonly PlayerWeapon weapon1;
        private readonly PlayerWeapon weapon2;
        /// <summary>
        /// Holds only the cycles that AddAbility accepted in the constructor; Update advances them
        /// and IsActive searches them.
        /// </summary>
        private readonly List<AbilityCycle> abilities = new List<AbilityCycle>();
        private readonly List<Action> hitByEMPListeners = new List<Action>();
        /// <summary>
        /// Update counts this down every frame, so it can go negative; Disabled only checks whether
        /// it is above zero.
        /// </summary>
        private float disabledTime;
        /// <summary>
        /// Grows only while DamageControl is working and is zeroed at each repair; it is not
        /// cleared when the ability ends, so partial progress carries into the next work phase.
        /// </summary>
        private float repairTime;

        public PlayerCraft(GameWorld world, PlayerCraftSpawn spawn, PlayerCraftPosition position, List<PlayerWeaponData> weapons)
        {
            this.world = world;
            data = spawn.Data;
            PlayerCraftPosition = position;
            Position = spawn.Position;
            // This must be set before CreateWeapon runs, because PlayerWeapon's constructor aims
            // each new weapon at -Forward.
            Forward = new Vector2(1, 0);
            HitPoints = data.HullStrength;
            FlipHelpPointer = spawn.FlipHelpPointer;
            ShipHelpPlacement = spawn.ShipHelpPlacement;
            Ability1Unlocked = spawn.Ability1Unlocked;
            Ability2Unlocked = spawn.Ability2Unlocked;
            // A slot of type NONE gives a null weapon, which Update and the Weapon properties
            // allow.
            weapon1 = CreateWeapon(data.Weapon1, data.Weapon1Position, weapons);
            weapon2 = CreateWeapon(data.Weapon2, data.Weapon2Position, weapons);
            AddAbility(Ability1Unlocked, data.SpecialAbility1, weapon1);
            // With no second weapon, ability 2 binds to weapon1 so a one-weapon ship can still use
            // it; if both are null, AddAbility drops it.
            AddAbility(Ability2Unlocked, data.SpecialAbility2, weapon2 ?? weapon1);
        }

        private PlayerWeapon CreateWeapon(WeaponType type, iVector2 mount, List<PlayerWeaponData> weapons)
        {
            if (type == WeaponType.NONE)
            {
                return null;
            }
            // First throws if the weapon list has no entry of this type; the integer mount becomes
            // a float offset from the ship.
            return new PlayerWeapon(world, this, weapons.First(x => x.WeaponType == type), new Vector2(mount.X, mount.Y));
        }

        private void AddAbility(bool unlocked, SpecialAbility ability, PlayerWeapon weapon)
        {
            // A locked slot, a missing weapon, NONE or PingForSubmarines gets no cycle, so that
            // ability never switches on through Update.
            if (unlocked && weapon != null && ability != SpecialAbility.NONE && ability != SpecialAbility.PingForSubmarines)
            {
                abilities.Add(new AbilityCycle { Ability = ability, Weapon = weapon });
            }
        }

        public PlayerCraftType PlayerCraftType
        {
            get { return data.PlayerCraftType; }
        }

        public IPlayerCraftData PlayerCraftData
        {
            get { return data; }
        }

        public PlayerCraftPosition PlayerCraftPosition { get; private set; }

        public IPlayerWeapon Weapon1
        {
            get { return weapon1; }
        }

        public IPlayerWeapon Weapon2
        {
            get { return weapon2; }
        }

        public bool Ability1Unlocked { get; private set; }
        public bool Ability2Unlocked { get; private set; }
        public int HitPoints { get; private set; }

        public iVector2 Bounds
        {
            get { return data.Bounds; }
        }

        /// <summary>
        /// True while an EMP hit lasts: the weapons cannot fire.
        /// </summary>
        public bool Disabled
        {
            get { return disabledTime > 0; }
        }

        public bool FlipHelpPointer { get; private set; }
        public ShipHelpPlacement ShipHelpPlacement { get; private set; }

        /// <summary>
        /// Always 0: the heading is fixed.
        /// </summary>
        public float TurnTiltAmount
        {
            get { return 0; }
        }

        /// <summary>
        /// The hit radius: half the larger side of the bounds.
        /// </summary>
        internal float Radius
        {
            // For example, bounds of 40 by 10 give a radius of 20.
            get { return Math.Max(data.Bounds.X, data.Bounds.Y) / 2f; }
        }

        public bool IsNPC()
        {
            // Only the Escort position counts as an NPC.
            return PlayerCraftPosition == PlayerCraftPosition.Escort;
        }

        public void AddHitByEMPListener(Action listener)
        {
            hitByEMPListeners.Add(listener);
        }

        private bool IsActive(SpecialAbility ability)
        {
            // Both slots may hold the same ability; either one in its work phase is enough.
            return abilities.Any(x => x.Active && x.Ability == ability);
        }

        /// <summary>
        /// Each ability rests AbilityInterval seconds, then works AbilityDuration seconds, telling the listeners
        /// at each change.
        /// </summary>
        internal void Update(float deltaTime)
        {
            disabledTime -= deltaTime;
            foreach (var cycle in abilities)
            {
                cycle.Time += deltaTime;
                // The current phase decides the wait: an inactive cycle waits AbilityInterval and
                // an active one runs AbilityDuration.
                float length = cycle.Active ? world.Constants.AbilityDuration : world.Constants.AbilityInterval;
                if (cycle.Time >= length)
                {
                    // Subtracting keeps the overshoot, so the next phase is not delayed: with an
                    // interval of 10 and Time at 10.3, the ability turns on already 0.3 s into its
                    // duration. Only one flip happens per call.
                    cycle.Time -= length;
                    cycle.Active = !cycle.Active;
                    // The weapon's flags change before the world is told, so listeners see the new
                    // state.
                    cycle.Weapon.SetAbility(cycle.Ability, cycle.Active);
                    world.Objects.PowerupActivated(cycle.Active, cycle.Weapon, cycle.Ability);
                }
            }
            // This runs after the flips, so a DamageControl cycle that started this frame already
            // repairs.
            if (IsActive(SpecialAbility.DamageControl))
            {
                repairTime += deltaTime;
                if (repairTime >= world.Constants.DamageControlRepairTime)
                {
                    repairTime = 0;
                    // One point per DamageControlRepairTime, capped at HullStrength; with a 2 s
                    // repair time and 0.5 s frames, a point comes every fourth frame.
                    HitPoints = Math.Min(data.HullStrength, HitPoints + 1);
                }
            }
            // Weapons update last, after this frame's ability flags and EMP timer.
            if (weapon1 != null)
            {
                weapon1.Update(deltaTime);
            }
            if (weapon2 != null)
            {
                weapon2.Update(deltaTime);
            }
        }

        /// <summary>
        /// An enemy hit. NoDamage stops every hit and ECM those of missiles; an EMP disables the ship for
        /// EMPDisableTime. At 0 hit points the ship sinks.
        /// </summary>
        internal void Damage(int amount, Vector2 origin, bool fromMissile, bool emp)
        {
            // && binds tighter than ||, so ECM stops only missile hits; a blocked hit also carries
            // no EMP.
            if (world.IsGameOver || IsActive(SpecialAbility.NoDamage) || fromMissile && IsActive(SpecialAbility.ECM))
            {
                return;
            }
            if (emp)
            {
                // An EMP sets the full EMPDisableTime again rather than adding to it, and its
                // listeners hear of it even when the hit deals no damage.
                disabledTime = world.Constants.EMPDisableTime;
                Listeners.Raise(hitByEMPListeners);
            }
            if (amount <= 0)
            {
                return;
            }
            // The clamp keeps HitPoints at zero or above and counts only damage actually taken: a
            // 5-point hit on 3 hit points records 3.
            amount = Math.Min(amount, HitPoints);
            HitPoints -= amount;
            // These totals are static on GameWorld, not on this world instance.
            GameWorld.Scores.PlayerCraftDamagedReceived += amount;
            GameWorld.GameplayStats.DamageReceived += amount;
            RaiseDamaged(amount, origin);
            // A hit that leaves zero hit points hands the ship to world.PlayerCraftSunk.
            if (HitPoints == 0)
            {
                world.PlayerCraftSunk(this);
            }
        }

        /// <summary>
        /// One per accepted ability: Active is the current phase and Time is the number of seconds
        /// spent in it.
        /// </summary>
        private class AbilityCycle
        {
            public SpecialAbility Ability;
            public PlayerWeapon Weapon;
            public bool Active;
            public float Time;
        }
    }
}

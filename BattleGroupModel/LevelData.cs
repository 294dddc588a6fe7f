using System.Collections.Generic;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// A ship class, from levels/playercraft. Mount and attachment offsets are ship-local, +X toward the bow.
    /// </summary>
    public class PlayerCraftData : IPlayerCraftData
    {
        public PlayerCraftType PlayerCraftType { get; set; }
        public string Description { get; set; }
        public int StarsToBuy { get; set; }

        /// <summary>
        /// The level to complete before the ship can be bought; empty for none.
        /// </summary>
        public string UnlockLevel { get; set; }
        public ShipLengthType ShipLengthType { get; set; }
        public int HullStrength { get; set; }
        public iVector2 Bounds { get; set; }
        public WeaponType Weapon1 { get; set; }
        public iVector2 Weapon1Position { get; set; }
        public WeaponType Weapon2 { get; set; }
        public iVector2 Weapon2Position { get; set; }
        public SpecialAbility SpecialAbility1 { get; set; }
        public string SpecialAbility1Description { get; set; }
        public SpecialAbility SpecialAbility2 { get; set; }
        public string SpecialAbility2Description { get; set; }
        public int Level1XPUnlocksAt { get; set; }
        public int Level2XPUnlocksAt { get; set; }
        public bool HasNavigationLights { get; set; }
        public float ImageYFraction { get; set; }
        public string AttachmentName { get; set; }
        public iVector2 AttachmentPosition { get; set; }
        public bool AttachmentHideOnFire { get; set; }
        public string Attachment2Name { get; set; }
        public iVector2 Attachment2Position { get; set; }
        public bool Attachment2HideOnFire { get; set; }
        public string Attachment3Name { get; set; }
        public iVector2 Attachment3Position { get; set; }
    }

    /// <summary>
    /// A weapon, from levels/weapondata. Times are in seconds, angles in degrees, ReloadTime is per round.
    /// </summary>
    public class PlayerWeaponData
    {
        public WeaponType WeaponType;
        public WeaponCategory Category;
        public int NumRounds;
        public float ReloadTime;
        public int Damage;
        public float DamageRadius;
        public float WeaponRangeAmount;
        public float Speed;
        public float Deviation;
        public float FiringTime;
        public float SnapAngle;
        public float ArcAngle;
        public float Scale;

        /// <summary>
        /// The enemy types it can damage; empty for all.
        /// </summary>
        public List<GameObjectType> TargetTypes = new List<GameObjectType>();

        public bool IsGun()
        {
            return Category == WeaponCategory.Gun;
        }

        public bool IsMissile()
        {
            return Category == WeaponCategory.Missile;
        }

        public bool IsDefenceGun()
        {
            return Category == WeaponCategory.DefenceGun;
        }

        public bool IsJet()
        {
            return Category == WeaponCategory.Jet;
        }

        public bool IsHelicopter()
        {
            return Category == WeaponCategory.Helicopter;
        }

        public bool CanTarget(GameObjectType type)
        {
            return TargetTypes.Count == 0 || TargetTypes.Contains(type);
        }
    }

    /// <summary>
    /// An enemy kind, from levels/enemyCraft. Missiles and torpedoes are entries too; WeaponName names the entry a
    /// craft launches.
    /// </summary>
    public class EnemyCraftData
    {
        public string Name;
        public GameObjectType GameObjectType;
        public int HitPoints;
        public int Points;
        public float Speed;
        public float Radius;
        public string WeaponName;
        public float FireInterval;
        public float FireRange;
        public int Damage;
        public bool IsEMP;
    }

    /// <summary>
    /// A level's enemies, phase by phase, from levels/LEVEL/enemySpawns.
    /// </summary>
    public class EnemySpawns
    {
        public List<EnemyPhase> Phases = new List<EnemyPhase>();
    }

    public class EnemyPhase
    {
        public List<EnemySpawn> Spawns = new List<EnemySpawn>();
    }

    /// <summary>
    /// One enemy, appearing Delay seconds after its phase starts.
    /// </summary>
    public class EnemySpawn
    {
        public string Name;
        public float Delay;
        public Vector2 Position;
        public float ShowAimpointHelperTime;
    }

    /// <summary>
    /// The player ships of a level with the ship data and ability flags resolved by UpdateCache.
    /// </summary>
    public class PlayerCraftSpawnsList
    {
        private readonly List<PlayerCraftData> playerCraftDatas;

        public PlayerCraftSpawnsList(List<PlayerCraftSpawns> spawns, List<PlayerCraftData> playerCraftDatas)
        {
            Spawns = spawns;
            this.playerCraftDatas = playerCraftDatas;
        }

        public List<PlayerCraftSpawns> Spawns { get; private set; }
        public bool PrimaryShipAbility1Unlocked { get; set; }
        public bool PrimaryShipAbility2Unlocked { get; set; }
        public bool SecondaryShipAbility1Unlocked { get; set; }
        public bool SecondaryShipAbility2Unlocked { get; set; }

        /// <summary>
        /// Resolves every ship to its data (throws when a type has none) and gives the flagship the primary
        /// ability flags, the wingman the secondary ones and escorts none.
        /// </summary>
        public void UpdateCache()
        {
            foreach (var spawns in Spawns)
            {
                Resolve(spawns.PlayerPosition1, PrimaryShipAbility1Unlocked, PrimaryShipAbility2Unlocked);
                Resolve(spawns.PlayerPosition2, SecondaryShipAbility1Unlocked, SecondaryShipAbility2Unlocked);
                foreach (var escort in spawns.Escorts)
                {
                    Resolve(escort, false, false);
                }
            }
        }

        private void Resolve(PlayerCraftSpawn spawn, bool ability1Unlocked, bool ability2Unlocked)
        {
            bool noShip = spawn.CraftType == PlayerCraftType.NONE || spawn.CraftType == PlayerCraftType.NoSelection;
            spawn.Data = noShip ? null : playerCraftDatas.First(x => x.PlayerCraftType == spawn.CraftType);
            spawn.Ability1Unlocked = ability1Unlocked;
            spawn.Ability2Unlocked = ability2Unlocked;
        }
    }

    /// <summary>
    /// One entry of levels/LEVEL/playerSpawns. Both positions are always present; CraftType NONE leaves a slot empty.
    /// </summary>
    public class PlayerCraftSpawns
    {
        public PlayerCraftSpawn PlayerPosition1;
        public PlayerCraftSpawn PlayerPosition2;
        public List<PlayerCraftSpawn> Escorts = new List<PlayerCraftSpawn>();

        public PlayerCraftSpawn GetSpawn(PlayerCraftPosition position)
        {
            return position == PlayerCraftPosition.TheMan ? PlayerPosition1 : position == PlayerCraftPosition.WingMan ? PlayerPosition2 : Escorts.FirstOrDefault();
        }
    }

    public class PlayerCraftSpawn
    {
        public PlayerCraftType CraftType;
        public Vector2 Position;
        public bool VerticalMovement;
        public bool FlipHelpPointer;
        public ShipHelpPlacement ShipHelpPlacement;

        internal PlayerCraftData Data;
        internal bool Ability1Unlocked;
        internal bool Ability2Unlocked;
    }

    /// <summary>
    /// An island or other scenery at a map position, placed when its phase starts.
    /// </summary>
    public class StationaryObjectSpawn
    {
        public string Name;
        public Vector2 Position;
        public float Rotation;
        public float Scale;
        public int Phase;
    }

    /// <summary>
    /// From Time (seconds of world time) on, the player ships move at Velocity.
    /// </summary>
    public class WorldMovement
    {
        public float Time;
        public Vector2 Velocity;
    }

    /// <summary>
    /// Radio talk shown when Phase starts, or after a win when End is set.
    /// </summary>
    public class Conversation
    {
        public int Phase;
        public bool End;
        public List<ConversationSection> Sections = new List<ConversationSection>();
    }

    /// <summary>
    /// One line of radio talk: the speaker, the text ("~~" = line break) and the voice clip name ("" = none).
    /// </summary>
    public class ConversationSection
    {
        public string Name;
        public string Text;
        public string Audio;
    }

    public class MedalData
    {
        public MedalType MedalType;
        public string Name;
        public string Description;

        /// <summary>
        /// The GameplayStats counter that unlocks the medal when it reaches Amount.
        /// </summary>
        public string Stat;
        public int Amount;
    }

    /// <summary>
    /// The menu texts ("~~" = line break) and the game's tuning numbers, from levels/gameplayConstants.
    /// </summary>
    public class GameplayConstants
    {
        public string Level1Description;
        public string Level1PatrolDescription;
        public string Level2Description;
        public string Level2PatrolDescription;
        public string Level3Description;
        public string Level3PatrolDescription;
        public string Level4Description;
        public string Level4PatrolDescription;
        public string Level5Description;
        public string Level5PatrolDescription;
        public string Level6Description;
        public string Level6PatrolDescription;
        public string Level7Description;
        public string Level7PatrolDescription;
        public string Level8Description;
        public string Level8PatrolDescription;
        public string Level9Description;
        public string Level9PatrolDescription;
        public string Level10Description;
        public string Level1Hint;
        public string Level1PatrolHint;
        public string Level2Hint;
        public string Level2PatrolHint;
        public string Level3Hint;
        public string Level3PatrolHint;
        public string Level4Hint;
        public string Level4PatrolHint;
        public string Level5Hint;
        public string Level5PatrolHint;
        public string Level6Hint;
        public string Level6PatrolHint;
        public string Level7Hint;
        public string Level7PatrolHint;
        public string Level8Hint;
        public string Level8PatrolHint;
        public string Level9Hint;
        public string Level9PatrolHint;
        public string Level10Hint;

        public int XPPerPercent;

        /// <summary>
        /// The rating (percent) each star needs, lowest first.
        /// </summary>
        public List<int> StarPercentages = new List<int>();
        public float AbilityInterval;
        public float AbilityDuration;
        public float EMPDisableTime;
        public float DamageControlRepairTime;
        public int DamagePenaltyPoints;
    }
}

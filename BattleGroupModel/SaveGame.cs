/*
 * Player progress is kept in public fields, beside three private references to static game data.
 * Those references must be filled through CreateNewSaveGame or SetData before star, ship or
 * level-completion calls, which read them. LevelCompleted is the main writer: it updates the level
 * entry and the star balance, opens the next level, gives XP to the ships and unlocks medals by
 * comparing Stats with MedalData. Medals use Stats as it stands at the call, so a mission's stats
 * must be merged into Stats first if they are to count. GameplayStats counts one mission or all
 * time, and AddStats merges them; Scores turns a mission's points into a 0..1 rating.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// A player's progress: levels, stars, ships, medals and all-time stats. Serialized whole; the static data given
    /// to SetData is kept out of the save.
    /// </summary>
    public class SaveGame
    {
        /// <summary>
        /// The spendable star balance: it rises by each level's gain over its previous best and
        /// falls on purchases.
        /// </summary>
        public int NumStars;
        public GameplayStats Stats;
        public List<ProgressionLevel> Levels;
        public List<ProgressionPlayerShip> Ships;
        public List<Medal> Medals;

        /// <summary>
        /// After loading, these must be given again through SetData, because GetData,
        /// GetStarsForPercentage and LevelCompleted dereference them.
        /// </summary>
        private List<PlayerCraftData> playerCraftData;
        private GameplayConstants gameplayConstants;
        private List<MedalData> medalData;

        public void CreateNewSaveGame(string name, List<PlayerCraftData> playerCraftData, GameplayConstants gameplayConstants, List<MedalData> medals)
        {
            SetData(playerCraftData, gameplayConstants, medals);
            NumStars = 0;
            Stats = new GameplayStats();
            // A new save lists only Level1; GetOrAddLevel adds the other levels as they are
            // reached.
            Levels = new List<ProgressionLevel> { new ProgressionLevel { Name = "Level1", Unlocked = true } };
            // There is one entry per ship in the data; ships with a price of 0 stars are owned
            // from the start.
            Ships = playerCraftData.Select(x => new ProgressionPlayerShip { PlayerCraftType = x.PlayerCraftType, Purchased = x.StarsToBuy == 0 }).ToList();
            // Every medal starts locked.
            Medals = medals.Select(x => new Medal { MedalType = x.MedalType }).ToList();
        }

        public void SetData(List<PlayerCraftData> playerCraftData, GameplayConstants gameplayConstants, List<MedalData> medals)
        {
            this.playerCraftData = playerCraftData;
            this.gameplayConstants = gameplayConstants;
            medalData = medals;
        }

        /// <summary>
        /// Records a won level: its best rating and stars, the next level unlocked ("LevelN" opens "LevelNPatrol",
        /// "LevelNPatrol" opens "Level(N+1)"), ship XP and medals reached by Stats. Returns the XP earned.
        /// </summary>
        public int LevelCompleted(string levelName, int percent, PlayerCraftType ship1, PlayerCraftType ship2, List<Medal> medalsUnlocked)
        {
            var level = GetOrAddLevel(levelName);
            level.Unlocked = true;
            level.Completed = true;
            // The best rating is kept even when this run did worse.
            level.HighestPercentage = Math.Max(level.HighestPercentage, percent);
            // Only the gain over the level's best adds stars: from 1 star to 3 stars adds 2 to
            // NumStars, and a worse run adds nothing.
            int stars = GetStarsForPercentage(percent, true);
            if (stars > level.MaxStars)
            {
                NumStars += stars - level.MaxStars;
                level.MaxStars = stars;
            }

            // Creates the next level if it is missing: "Level3" opens "Level3Patrol", and
            // "Level3Patrol" opens "Level4".
            GetOrAddLevel(GetNextLevelName(levelName)).Unlocked = true;

            // All of the XP goes to each ship. For example, 80 percent at an XPPerPercent of 5
            // gives 400 to each; a type with no entry in Ships gets nothing.
            int xp = percent * gameplayConstants.XPPerPercent;
            foreach (var type in new[] { ship1, ship2 })
            {
                var ship = GetShip(type);
                if (ship != null)
                {
                    ship.CurrentXP += xp;
                }
            }

            // Only locked medals are checked. A medal with no MedalData entry stays locked, and
            // each newly unlocked medal is added to the caller's list.
            foreach (var medal in Medals.Where(x => !x.Unlocked))
            {
                var data = medalData.FirstOrDefault(x => x.MedalType == medal.MedalType);
                if (data != null && Stats.GetStat(data.Stat) >= data.Amount)
                {
                    medal.Unlocked = true;
                    medalsUnlocked.Add(medal);
                }
            }
            return xp;
        }

        private static string GetNextLevelName(string levelName)
        {
            const string PATROL = "Patrol";
            if (!levelName.EndsWith(PATROL))
            {
                // Any name that does not end in "Patrol" opens its patrol level.
                return levelName + PATROL;
            }
            // Reads the digits between "Level" and "Patrol": in "Level12Patrol" the substring
            // starts at index 5 and has length 13-5-6=2, so "12" gives "Level13". Characters that
            // are not digits make int.Parse throw.
            int number = int.Parse(levelName.Substring("Level".Length, levelName.Length - "Level".Length - PATROL.Length));
            return "Level" + (number + 1);
        }

        private ProgressionLevel GetLevel(string levelName)
        {
            return Levels.FirstOrDefault(x => x.Name == levelName);
        }

        private ProgressionLevel GetOrAddLevel(string levelName)
        {
            var level = GetLevel(levelName);
            if (level == null)
            {
                // A new entry starts locked and incomplete; the callers set its flags.
                level = new ProgressionLevel { Name = levelName };
                Levels.Add(level);
            }
            return level;
        }

        public bool IsLevelUnlocked(string levelName)
        {
            var level = GetLevel(levelName);
            // An unknown level is not unlocked.
            return level != null && level.Unlocked;
        }

        public bool IsLevelComplete(string levelName)
        {
            var level = GetLevel(levelName);
            // An unknown level is not complete.
            return level != null && level.Completed;
        }

        /// <summary>
        /// The number of StarPercentages thresholds the rating reaches (at most 3); 0 for a mission not completed.
        /// </summary>
        public int GetStarsForPercentage(int percentage, bool complete)
        {
            if (!complete)
            {
                return 0;
            }
            // Counts every threshold reached, so the list need not be sorted: thresholds of 50, 75
            // and 90 with a rating of 80 give 2.
            return Math.Min(3, gameplayConstants.StarPercentages.Count(x => percentage >= x));
        }

        public int GetMaxStars(string levelName)
        {
            var level = GetLevel(levelName);
            // An unplayed level returns 0 rather than null.
            return level == null ? 0 : level.MaxStars;
        }

        public int GetHighestPercentage(string levelName)
        {
            var level = GetLevel(levelName);
            return level == null ? 0 : level.HighestPercentage;
        }

        /// <summary>
        /// The ship's progress, or null for NONE, NoSelection or an unknown type.
        /// </summary>
        public ProgressionPlayerShip GetShip(PlayerCraftType shipType)
        {
            return Ships.FirstOrDefault(x => x.PlayerCraftType == shipType);
        }

        public IPlayerCraftData GetDataForShip(PlayerCraftType shipType)
        {
            return GetData(shipType);
        }

        private PlayerCraftData GetData(PlayerCraftType shipType)
        {
            return playerCraftData.FirstOrDefault(x => x.PlayerCraftType == shipType);
        }

        /// <summary>
        /// A ship can be bought once its UnlockLevel is complete.
        /// </summary>
        public bool IsShipUnlocked(PlayerCraftType shipType)
        {
            var data = GetData(shipType);
            // A null or empty UnlockLevel means the ship is unlocked from the start.
            return data != null && (string.IsNullOrEmpty(data.UnlockLevel) || IsLevelComplete(data.UnlockLevel));
        }

        public bool IsShipPurchased(PlayerCraftType shipType)
        {
            var ship = GetShip(shipType);
            return ship != null && ship.Purchased;
        }

        public bool CanPlayerAfford(PlayerCraftType shipType)
        {
            var data = GetData(shipType);
            // An unknown ship type is never affordable.
            return data != null && NumStars >= data.StarsToBuy;
        }

        /// <summary>
        /// Buys an unlocked ship with stars; false when it is locked, owned or too dear.
        /// </summary>
        public bool PurchaseShip(PlayerCraftType shipType)
        {
            // Passing IsShipUnlocked means GetData finds an entry for the price. For example, 10
            // stars and a price of 6 leave 4.
            if (!IsShipUnlocked(shipType) || IsShipPurchased(shipType) || !CanPlayerAfford(shipType))
            {
                return false;
            }
            NumStars -= GetData(shipType).StarsToBuy;
            GetShip(shipType).Purchased = true;
            return true;
        }
    }

    /// <summary>
    /// One entry per level, matched by Name.
    /// </summary>
    public class ProgressionLevel
    {
        public string Name;
        public bool Unlocked;
        public bool Completed;
        public int HighestPercentage;
        public int MaxStars;
    }

    public class ProgressionPlayerShip
    {
        public PlayerCraftType PlayerCraftType;
        public bool Purchased;
        public int CurrentXP;
        public bool Ability1Unlocked;
        public bool Ability2Unlocked;

        /// <summary>
        /// Unlocks ability slot 1 (index 0) or 2 (any other index) when the XP has earned another ability:
        /// one from Level1XPUnlocksAt, two from Level2XPUnlocksAt.
        /// </summary>
        public void UnlockAbility(int index, IPlayerCraftData craftData)
        {
            // Counts the abilities the XP has earned, 0 to 2. With thresholds of 100 and 300, an
            // XP of 250 earns 1, so a second unlock is refused once one slot is open.
            int earned = CurrentXP >= craftData.Level2XPUnlocksAt ? 2 : CurrentXP >= craftData.Level1XPUnlocksAt ? 1 : 0;
            int unlocked = (Ability1Unlocked ? 1 : 0) + (Ability2Unlocked ? 1 : 0);
            if (unlocked >= earned)
            {
                return;
            }
            if (index == 0)
            {
                Ability1Unlocked = true;
            }
            else
            {
                Ability2Unlocked = true;
            }
        }
    }

    public class Medal
    {
        public MedalType MedalType;
        public bool Unlocked;
    }

    /// <summary>
    /// Counters of one mission (GameWorld.GameplayStats) or of all time (SaveGame.Stats).
    /// </summary>
    public class GameplayStats
    {
        /// <summary>
        /// AddOnce keeps these lists free of duplicates, so their counts are numbers of distinct
        /// missions.
        /// </summary>
        public List<string> MissionsComplete = new List<string>();
        public List<string> MissionsCompleteIntact = new List<string>();
        public List<PlayerCraftType> ShipsUsed = new List<PlayerCraftType>();
        public int MissilesDestroyed;
        public int AircraftDestroyed;
        public int ShipsDestroyed;
        public int SubmergedDestroyed;
        public int LandDestroyed;
        public int MissilesFired;
        public int DamageReceived;
        public int TorpedosDestroyed;

        public int UniqueShipsUsed()
        {
            return ShipsUsed.Distinct().Count();
        }

        /// <summary>
        /// Records a won mission; it counts as intact when no damage was received.
        /// </summary>
        public void LevelCompleted(string levelName, int damageReceived, PlayerCraftType ship1, PlayerCraftType ship2)
        {
            AddOnce(MissionsComplete, levelName);
            // A mission counts as intact only with zero damage received.
            if (damageReceived == 0)
            {
                AddOnce(MissionsCompleteIntact, levelName);
            }
            foreach (var ship in new[] { ship1, ship2 })
            {
                // The placeholder types are never recorded as ships used.
                if (ship != PlayerCraftType.NONE && ship != PlayerCraftType.NoSelection)
                {
                    AddOnce(ShipsUsed, ship);
                }
            }
        }

        public void AddStats(GameplayStats stats)
        {
            MissilesDestroyed += stats.MissilesDestroyed;
            AircraftDestroyed += stats.AircraftDestroyed;
            ShipsDestroyed += stats.ShipsDestroyed;
            SubmergedDestroyed += stats.SubmergedDestroyed;
            LandDestroyed += stats.LandDestroyed;
            MissilesFired += stats.MissilesFired;
            DamageReceived += stats.DamageReceived;
            TorpedosDestroyed += stats.TorpedosDestroyed;
            // The counters are summed and the lists are merged without duplicates, so a mission
            // completed twice still counts once.
            stats.MissionsComplete.ForEach(x => AddOnce(MissionsComplete, x));
            stats.MissionsCompleteIntact.ForEach(x => AddOnce(MissionsCompleteIntact, x));
            stats.ShipsUsed.ForEach(x => AddOnce(ShipsUsed, x));
        }

        /// <summary>
        /// A counter by name: a list counts its entries, UniqueShipsUsed the distinct ships.
        /// </summary>
        public int GetStat(string name)
        {
            switch (name)
            {
                case "MissionsComplete":
                    return MissionsComplete.Count;
                case "MissionsCompleteIntact":
                    return MissionsCompleteIntact.Count;
                case "UniqueShipsUsed":
                    return UniqueShipsUsed();
            }
            // Any other name is read by reflection from a public instance field of that name, for
            // example "ShipsDestroyed". A name with no such field makes GetField return null and
            // throw here, and a field that is not an int fails on the cast.
            return (int)GetType().GetField(name).GetValue(this);
        }

        internal void AddKill(GameObjectType type)
        {
            // Other object types are not counted.
            switch (type)
            {
                case GameObjectType.Air:
                    AircraftDestroyed++;
                    break;
                case GameObjectType.Missile:
                    MissilesDestroyed++;
                    break;
                case GameObjectType.Ship:
                    ShipsDestroyed++;
                    break;
                case GameObjectType.Submerged:
                    SubmergedDestroyed++;
                    break;
                case GameObjectType.Land:
                    LandDestroyed++;
                    break;
                case GameObjectType.Torpedo:
                    TorpedosDestroyed++;
                    break;
            }
        }

        private static void AddOnce<T>(List<T> list, T item)
        {
            if (!list.Contains(item))
            {
                list.Add(item);
            }
        }
    }

    /// <summary>
    /// The score of the running mission.
    /// </summary>
    public class Scores
    {
        /// <summary>
        /// The points of the enemies killed.
        /// </summary>
        public int Points { get; internal set; }

        /// <summary>
        /// Enemy crafts killed; missiles do not count.
        /// </summary>
        public int NumPlanes { get; internal set; }
        public int PlayerCraftDamagedReceived { get; internal set; }

        /// <summary>
        /// The points taken off for each point of damage received.
        /// </summary>
        internal int DamagePenaltyPoints;

        /// <summary>
        /// The rating in 0..1: points less DamagePenaltyPoints per damage received, over the level's total points.
        /// </summary>
        public float GetPercentage(int totalPoints)
        {
            // For example, 800 points with a penalty of 10 and 5 damage give 750/1000 = 0.75.
            return Fraction(Points - DamagePenaltyPoints * PlayerCraftDamagedReceived, totalPoints);
        }

        /// <summary>
        /// The share of the level's points won, in 0..1.
        /// </summary>
        public float GetTotalPercent(int totalPoints)
        {
            return Fraction(Points, totalPoints);
        }

        private static float Fraction(int points, int totalPoints)
        {
            // A total of zero or less rates 1 and avoids dividing by zero.
            if (totalPoints <= 0)
            {
                return 1;
            }
            // The float cast avoids integer division, and the clamp turns a rating that the
            // penalty made negative into 0.
            return Math.Max(0, Math.Min(1, (float)points / totalPoints));
        }
    }
}

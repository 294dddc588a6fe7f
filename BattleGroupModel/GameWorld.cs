using System;
using System.Collections.Generic;
using System.Linq;

namespace BattleGroupModel
{
    /// <summary>
    /// The simulation of one mission: player ships, enemy phases, projectiles, scores and the end of the game.
    /// The view steps it with Update and follows it through the listeners.
    /// </summary>
    public class GameWorld
    {
        internal readonly WorldObjects Objects = new WorldObjects();
        private readonly List<Action<StationaryObjectSpawn, Vector2>> stationaryObjectListeners = new List<Action<StationaryObjectSpawn, Vector2>>();
        private readonly List<Action<List<ConversationSection>, bool>> conversationListeners = new List<Action<List<ConversationSection>, bool>>();
        private readonly List<Action> gameOverListeners = new List<Action>();
        private readonly Random random = new Random(0);

        private EnemySpawns enemySpawns;
        private List<EnemyCraftData> enemyCraftData;
        private List<StationaryObjectSpawn> stationaryObjects;
        private List<WorldMovement> mapMovement;
        private List<Conversation> conversation;
        private bool patrol;
        private List<EnemySpawn> pendingSpawns = new List<EnemySpawn>();
        private float phaseTime;
        private Vector2 displacement;
        private bool started;
        private bool playerLost;

        public GameWorld()
        {
            Scores = new Scores();
            GameplayStats = new GameplayStats();
        }

        public static Scores Scores { get; private set; }
        public static GameplayStats GameplayStats { get; private set; }

        public IWorldObjects WorldObjects
        {
            get { return Objects; }
        }

        /// <summary>
        /// Seconds simulated so far.
        /// </summary>
        public float WorldTime { get; private set; }

        /// <summary>
        /// The index of the current enemy phase.
        /// </summary>
        public int Phase { get; private set; }

        /// <summary>
        /// The points of every enemy of every phase.
        /// </summary>
        public int TotalPoints { get; private set; }

        /// <summary>
        /// When set, the next Update ends the game as a win.
        /// </summary>
        public bool DEBUG_PlayerWon { get; set; }

        internal GameplayConstants Constants { get; private set; }

        internal bool IsGameOver { get; private set; }

        public void AddStationaryObjectListener(Action<StationaryObjectSpawn, Vector2> listener)
        {
            stationaryObjectListeners.Add(listener);
        }

        public void AddConversationEventListeners(Action<List<ConversationSection>, bool> listener)
        {
            conversationListeners.Add(listener);
        }

        public void AddGameOverListener(Action listener)
        {
            gameOverListeners.Add(listener);
        }

        /// <summary>
        /// Keeps the level's data and puts the player ships in the world at once. A level without its own
        /// conversation uses the patrol conversation.
        /// </summary>
        public void Init(PlayerCraftSpawnsList playerSpawns, EnemySpawns enemySpawns, List<EnemyCraftData> enemyCrafts, List<PlayerCraftData> playerCraftDatas, List<PlayerWeaponData> weapons, GameplayConstants gameplayConstants, List<StationaryObjectSpawn> stationaryObjects, List<WorldMovement> mapMovement, List<Conversation> conversation, List<Conversation> patrolConversation)
        {
            this.enemySpawns = enemySpawns;
            enemyCraftData = enemyCrafts;
            Constants = gameplayConstants;
            this.stationaryObjects = stationaryObjects;
            this.mapMovement = mapMovement;
            patrol = conversation.Count == 0;
            this.conversation = patrol ? patrolConversation : conversation;
            Scores.DamagePenaltyPoints = gameplayConstants.DamagePenaltyPoints;
            TotalPoints = enemySpawns.Phases.SelectMany(x => x.Spawns).Sum(x => GetEnemyData(x.Name).Points);
            UpdateWorldMovement();

            foreach (var spawns in playerSpawns.Spawns)
            {
                AddPlayerCraft(spawns.PlayerPosition1, PlayerCraftPosition.TheMan, weapons);
                AddPlayerCraft(spawns.PlayerPosition2, PlayerCraftPosition.WingMan, weapons);
                foreach (var escort in spawns.Escorts)
                {
                    AddPlayerCraft(escort, PlayerCraftPosition.Escort, weapons);
                }
            }
        }

        private void AddPlayerCraft(PlayerCraftSpawn spawn, PlayerCraftPosition position, List<PlayerWeaponData> weapons)
        {
            if (spawn.Data != null)
            {
                Objects.Add(new PlayerCraft(this, spawn, position, weapons));
            }
        }

        /// <summary>
        /// One step: the first starts phase 0; then the world moves, ships and weapons act, due enemies appear,
        /// enemies, missiles and projectiles move and hit, and a cleared phase gives way to the next or to a win.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!started)
            {
                started = true;
                if (Objects.PlayerCrafts.Any(x => x.IsNPC()))
                {
                    Objects.PlayAudio(PlayAudioType.Protect);
                }
                StartPhase(0);
            }
            if (DEBUG_PlayerWon)
            {
                EndGame(false);
            }

            WorldTime += deltaTime;
            phaseTime += deltaTime;
            UpdateWorldMovement();
            displacement = displacement + Objects.WorldMovement * deltaTime;

            foreach (var craft in Objects.PlayerCrafts.ToList())
            {
                craft.Update(deltaTime);
            }
            if (!IsGameOver)
            {
                SpawnDueEnemies();
            }
            foreach (var enemy in Objects.Enemies.ToList())
            {
                if (!enemy.Removed)
                {
                    enemy.Update(deltaTime);
                }
            }
            foreach (var projectile in Objects.PlayerProjectiles.ToList())
            {
                projectile.Update(deltaTime);
            }

            if (!IsGameOver && pendingSpawns.Count == 0 && !Objects.Enemies.Any())
            {
                if (Phase + 1 < enemySpawns.Phases.Count)
                {
                    StartPhase(Phase + 1);
                }
                else
                {
                    EndGame(false);
                }
            }
        }

        /// <summary>
        /// Clears the live enemies and missiles and starts the phase afresh.
        /// </summary>
        public void DEBUG_SetupCurrentPhase(int phase)
        {
            foreach (var enemy in Objects.Enemies.ToList())
            {
                Objects.Remove(enemy);
            }
            StartPhase(phase);
        }

        /// <summary>
        /// The sections of the conversation shown after a win, or null when there is none.
        /// </summary>
        public List<ConversationSection> GetEndGameConversation()
        {
            var end = conversation.FirstOrDefault(x => x.End);
            return end == null ? null : end.Sections;
        }

        /// <summary>
        /// True once the flagship has sunk before a win.
        /// </summary>
        public bool DidPlayerLose()
        {
            return playerLost;
        }

        public IPlayerCraft GetPrimaryShip()
        {
            return Objects.PlayerCrafts.FirstOrDefault(x => x.PlayerCraftPosition == PlayerCraftPosition.TheMan);
        }

        public IPlayerCraft GetSecondaryShip()
        {
            return Objects.PlayerCrafts.FirstOrDefault(x => x.PlayerCraftPosition == PlayerCraftPosition.WingMan);
        }

        private void StartPhase(int phase)
        {
            Phase = phase;
            phaseTime = 0;
            int count = enemySpawns.Phases.Count;
            pendingSpawns = phase < count ? enemySpawns.Phases[phase].Spawns.ToList() : new List<EnemySpawn>();

            if (count >= 2 && phase == count - 1)
            {
                Objects.PlayAudio(PlayAudioType.FinalEnemies);
            }
            else if (phase > 0 && phase == count / 2)
            {
                Objects.PlayAudio(PlayAudioType.FiftyPercentComplete);
            }
            else if (phase == 0)
            {
                Objects.PlayAudio(PlayAudioType.EnemiesDetected1);
            }

            foreach (var spawn in stationaryObjects.Where(x => x.Phase == phase))
            {
                Listeners.Raise(stationaryObjectListeners, spawn, displacement);
            }
            foreach (var talk in conversation.Where(x => !x.End && x.Phase == phase))
            {
                Listeners.Raise(conversationListeners, talk.Sections, patrol);
            }
        }

        private void SpawnDueEnemies()
        {
            foreach (var spawn in pendingSpawns.Where(x => x.Delay <= phaseTime).ToList())
            {
                pendingSpawns.Remove(spawn);
                var data = GetEnemyData(spawn.Name);
                if (data.GameObjectType == GameObjectType.Missile || data.GameObjectType == GameObjectType.Torpedo)
                {
                    Objects.Add(new EnemyMissile(this, data, spawn.Position, spawn.ShowAimpointHelperTime, NearestPlayerCraft(spawn.Position)));
                }
                else
                {
                    Objects.Add(new EnemyCraft(this, data, spawn.Position, spawn.ShowAimpointHelperTime));
                }
            }
        }

        private void UpdateWorldMovement()
        {
            var current = mapMovement.Where(x => x.Time <= WorldTime).OrderBy(x => x.Time).LastOrDefault();
            Objects.WorldMovement = current == null ? new Vector2() : current.Velocity;
        }

        private EnemyCraftData GetEnemyData(string name)
        {
            return enemyCraftData.First(x => x.Name == name);
        }

        /// <summary>
        /// Ends the game once: a win (with the RTB call) or a loss. After it nothing new appears, enemies hold
        /// fire and the player ships take no damage.
        /// </summary>
        private void EndGame(bool lost)
        {
            if (IsGameOver)
            {
                return;
            }
            IsGameOver = true;
            playerLost = lost;
            if (!lost)
            {
                Objects.PlayAudio(PlayAudioType.RTB);
            }
            Listeners.Raise(gameOverListeners);
        }

        internal float RandomRange(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        internal PlayerCraft NearestPlayerCraft(Vector2 position)
        {
            return Objects.PlayerCrafts.OrderBy(x => Vector2.Distance(x.Position, position)).FirstOrDefault();
        }

        internal void LaunchMissile(EnemyCraft launcher, PlayerCraft target)
        {
            Objects.Add(new EnemyMissile(this, GetEnemyData(launcher.Data.WeaponName), launcher.Position, 0, target));
        }

        /// <summary>
        /// Player fire on an enemy. A kill removes it, scores its points and counts it in the stats.
        /// </summary>
        internal void DamageEnemy(Enemy enemy, int amount, Vector2? damageOrigin)
        {
            if (enemy.Removed || !enemy.Damage(amount, damageOrigin))
            {
                return;
            }
            Objects.Remove(enemy);
            Scores.Points += enemy.Data.Points;
            if (enemy is EnemyCraft)
            {
                Scores.NumPlanes++;
            }
            GameplayStats.AddKill(enemy.GameObjectType);
        }

        /// <summary>
        /// A sunk ship leaves the world; the flagship's loss ends the game.
        /// </summary>
        internal void PlayerCraftSunk(PlayerCraft craft)
        {
            Objects.Remove(craft);
            if (craft.PlayerCraftPosition == PlayerCraftPosition.TheMan)
            {
                EndGame(true);
            }
        }
    }
}

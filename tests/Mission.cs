/*
 * Builds a GameWorld from a level's serialized data files and steps it at a fixed rate. Listeners
 * record the enemies, missiles, sounds, conversations, stationary objects, sunk player crafts and
 * game-overs that the world reports. Data reads every resource under "levels/" and can build enemy
 * spawn phases in code, which Mission can use in place of a level's own enemySpawns. A Mission
 * attaches its recording listeners, initialises the world, and then Run advances it. The assembly
 * attribute runs the tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BattleGroupModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The data files, read through the game's Serializer.
/// </summary>
static class Data
{
    public static T Load<T>(string name)
    {
        return Serializer.DeserializeResource<T>("levels/" + name);
    }

    /// <summary>
    /// Each read calls Load again, so every access deserializes the file anew.
    /// </summary>
    public static List<PlayerCraftData> Crafts { get { return Load<List<PlayerCraftData>>("playercraft"); } }
    public static GameplayConstants Constants { get { return Load<GameplayConstants>("gameplayConstants"); } }
    public static List<MedalData> Medals { get { return Load<List<MedalData>>("medals"); } }

    /// <summary>
    /// Each array argument becomes one phase, in argument order: Phases(new[] { a, b }, new[] { c
    /// }) gives two phases, the first holding a and b.
    /// </summary>
    public static EnemySpawns Phases(params EnemySpawn[][] phases)
    {
        return new EnemySpawns { Phases = phases.Select(x => new EnemyPhase { Spawns = x.ToList() }).ToList() };
    }

    public static EnemySpawn Spawn(string name, float x, float y, float delay = 0)
    {
        return new EnemySpawn { Name = name, Position = new Vector2(x, y), Delay = delay };
    }
}

/// <summary>
/// A world set up and stepped as GameWorldView does it: Init with a level's files, fixed steps of 1/30 s, and
/// the listeners recording what a view would see.
/// </summary>
class Mission
{
    public const float Step = 1f / 30;
    public readonly GameWorld World = new GameWorld();
    /// <summary>
    /// Holds enemy crafts and enemy missiles together; each leaves the list when its removed
    /// listener fires.
    /// </summary>
    public readonly List<IEnemy> Enemies = new List<IEnemy>();
    public readonly List<PlayAudioType> Audio = new List<PlayAudioType>();
    public readonly List<Tuple<List<ConversationSection>, bool>> Talks = new List<Tuple<List<ConversationSection>, bool>>();
    public readonly List<Tuple<StationaryObjectSpawn, Vector2, float>> Stationary = new List<Tuple<StationaryObjectSpawn, Vector2, float>>();
    public readonly List<IPlayerCraft> Sunk = new List<IPlayerCraft>();
    public int GameOvers;

    public Mission(string level, EnemySpawns enemies = null, List<StationaryObjectSpawn> stationary = null, bool abilities = false)
    {
        var objects = World.WorldObjects;
        objects.EnemyAddedListener.Add(x => Enemies.Add(x));
        objects.EnemyRemovedListener.Add(x => Enemies.Remove(x));
        objects.EnemyMissileAddedListener.Add(x => Enemies.Add(x));
        objects.EnemyMissileRemovedListener.Add(x => Enemies.Remove(x));
        objects.PlayerCraftRemovedListener.Add(Sunk.Add);
        // The third item is the world time when the object was reported, so a test can check when
        // it appeared.
        World.AddStationaryObjectListener((spawn, offset) => Stationary.Add(Tuple.Create(spawn, offset, World.WorldTime)));
        World.AddConversationEventListeners((sections, patrol) => Talks.Add(Tuple.Create(sections, patrol)));

        var crafts = Data.Crafts;
        var spawns = new PlayerCraftSpawnsList(Data.Load<List<PlayerCraftSpawns>>(level + "/playerSpawns"), crafts);
        spawns.PrimaryShipAbility1Unlocked = spawns.PrimaryShipAbility2Unlocked = abilities;
        spawns.UpdateCache();
        // Null enemies or stationary objects fall back to the level's own files; enemy crafts,
        // weapons, constants and the patrol conversation come from shared files whatever the
        // level.
        World.Init(spawns, enemies ?? Data.Load<EnemySpawns>(level + "/enemySpawns"), Data.Load<List<EnemyCraftData>>("enemyCraft"),
            crafts, Data.Load<List<PlayerWeaponData>>("weapondata"), Data.Constants,
            stationary ?? Data.Load<List<StationaryObjectSpawn>>(level + "/stationaryObjects"),
            Data.Load<List<WorldMovement>>(level + "/mapMovement"), Data.Load<List<Conversation>>(level + "/conversation"),
            Data.Load<List<Conversation>>("Patrols/conversation1"));

        // The listeners above are attached before Init and so also hear whatever Init reports;
        // these two are attached only after it.
        World.AddGameOverListener(() => GameOvers++);
        objects.AddPlayAudioListener(Audio.Add);
    }

    public IPlayerCraft Flagship
    {
        get { return World.GetPrimaryShip(); }
    }

    /// <summary>
    /// Steps for up to the given seconds, stopping early once the condition holds.
    /// </summary>
    public void Run(float seconds, Func<bool> until = null)
    {
        // The condition is checked before each step, so one that already holds takes no step. The
        // step count rounds up: 0.05 s gives 0.05 / Step = 1.5 and so two steps.
        for (int i = 0; i < seconds / Step && (until == null || !until()); i++)
        {
            World.Update(Step);
        }
    }
}

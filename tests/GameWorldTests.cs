/*
 * Exercises the battle model without any scene. Each test builds a Mission from a level name and
 * enemy spawns made by Data, then steps it with Mission.Run or GameWorld.Update. It checks the
 * weapons, the enemies, the flagship and the static GameWorld.Scores and GameplayStats. Listeners
 * are attached before the steps that raise their events, so each list holds only what happened
 * during the run. Ahead turns an offset into a target point relative to a weapon.
 */
using System.Collections.Generic;
using System.Linq;
using BattleGroupModel;
using Xunit;

public class GameWorldTests
{
    /// <summary>
    /// Returns the point offset by (x, y) from the weapon's current position, so a target keeps the
    /// same distance from the gun wherever the gun sits on the ship.
    /// </summary>
    private static Vector2 Ahead(IPlayerWeapon weapon, float x, float y = 0)
    {
        return weapon.Position + new Vector2(x, y);
    }

    [Fact]
    public void Weapon_fires_only_when_ready_in_range_and_enabled_then_reloads()
    {
        // An EMP missile comes late from the right, outside the defence gun's cone.
        var mission = new Mission("Level1", Data.Phases(new[] { Data.Spawn("EMPMissile", 480, 70, 12) }));
        var ship = mission.Flagship;
        var weapon = ship.Weapon1;
        var near = Ahead(weapon, -300);
        // The two probes bound the gun's reach on that side: 600 units out it cannot hit and 300
        // units out it can. A NormalizedReloadTime of 1 means it starts loaded.
        Assert.Equal(FireAtPositionResult.CannotHitTarget, weapon.CanFire(Ahead(weapon, -600)));
        Assert.Equal(FireAtPositionResult.CanHitTarget, weapon.CanFire(near));
        Assert.Equal(1f, weapon.NormalizedReloadTime);

        Assert.Equal(FireAtPositionResult.CanHitTarget, weapon.FireAtPosition(near));
        Assert.True(weapon.IsFiring);
        // A second order in the same step is turned down as IsSlowOrAlreadyFired, and 7 rounds are
        // left after the first shot.
        Assert.Equal(FireAtPositionResult.IsSlowOrAlreadyFired, weapon.FireAtPosition(near));
        Assert.Equal(7, weapon.NumRounds);

        // Each pass advances half a second and fires again, and every shot must be accepted until
        // the count reaches zero.
        while (weapon.NumRounds > 0)
        {
            mission.Run(0.5f);
            Assert.Equal(FireAtPositionResult.CanHitTarget, weapon.FireAtPosition(near));
        }
        mission.Run(0.5f);
        // Half a second after the last round the gun cannot fire and its reload is partway,
        // between 0.1 and 0.9 of its time; within 2.5 more seconds exactly one round is back.
        Assert.Equal(FireAtPositionResult.CannotHitTarget, weapon.CanFire(near));
        Assert.InRange(weapon.NormalizedReloadTime, 0.1f, 0.9f);
        mission.Run(2.5f, () => weapon.NumRounds > 0);
        Assert.Equal(1, weapon.NumRounds);

        int emps = 0;
        // The listener counts EMP hits while the mission runs until the ship reports Disabled. One
        // hit must do it, and the hull must still have 8 hit points.
        ship.AddHitByEMPListener(() => emps++);
        mission.Run(10, () => ship.Disabled);
        Assert.Equal(1, emps);
        Assert.Equal(8, ship.HitPoints);
        // While disabled the weapon refuses a target it could hit before; 5.1 seconds later it can
        // fire at it again.
        Assert.Equal(FireAtPositionResult.CannotHitTarget, weapon.CanFire(near));
        mission.Run(5.1f);
        Assert.Equal(FireAtPositionResult.CanHitTarget, weapon.CanFire(near));
    }

    [Fact]
    public void Player_missiles_kill_an_enemy_for_its_points_and_stats()
    {
        var mission = new Mission("Level1", Data.Phases(new[] { Data.Spawn("Battery", -100, 70) }));
        // After one step the battery is the only enemy, so Single finds it.
        mission.Run(Mission.Step);
        var battery = mission.Enemies.Single();
        var hits = new List<int>();
        battery.AddGameObjectDamagedListener((target, amount, origin) => hits.Add(amount));
        var weapon = mission.Flagship.Weapon1;

        // GetLaunchPosition gives the point this weapon aims at for the battery. Two shots half a
        // second apart each deal 1 damage, and the two hits destroy it.
        Assert.Equal(FireAtPositionResult.CanHitTarget, weapon.FireAtPosition(battery.GetLaunchPosition(weapon).Value));
        mission.Run(0.5f);
        Assert.Equal(FireAtPositionResult.CanHitTarget, weapon.FireAtPosition(battery.GetLaunchPosition(weapon).Value));
        mission.Run(3, () => mission.Enemies.Count == 0);

        Assert.Equal(new[] { 1, 1 }, hits);
        Assert.Empty(mission.Enemies);
        // The kill is worth 150 points, which is also the level's total, so the percentage is 1.
        // The battery counts as one plane and one land target, and both launches count as missiles
        // fired.
        var scores = GameWorld.Scores;
        Assert.Equal(150, mission.World.TotalPoints);
        Assert.Equal(150, scores.Points);
        Assert.Equal(1, scores.NumPlanes);
        Assert.Equal(1f, scores.GetPercentage(mission.World.TotalPoints));
        Assert.Equal(1, GameWorld.GameplayStats.LandDestroyed);
        Assert.Equal(2, GameWorld.GameplayStats.MissilesFired);
    }

    [Fact]
    public void Defence_gun_is_only_pointed_by_the_player_and_fires_by_itself_at_an_incoming_missile()
    {
        var mission = new Mission("Level1", Data.Phases(new[] { Data.Spawn("ASM", -400, 70, 0.5f) }));
        var ciws = mission.Flagship.Weapon2;
        var aimed = new List<IEnemy>();
        var fired = new List<IEnemy>();
        ciws.AddOnCIWSAbouttoFireListeners((weapon, enemy) => aimed.Add(enemy));
        ciws.AddOnCIWSFiredListener((weapon, enemies) => fired.AddRange(enemies));

        // Aiming the defence gun only turns it: Forward becomes (-1, 0) and its single round stays
        // unfired.
        Assert.Equal(FireAtPositionResult.CanHitTarget, ciws.FireAtPosition(Ahead(ciws, -100, 20)));
        Assert.Equal(-1f, ciws.Forward.X, 3);
        Assert.Equal(0f, ciws.Forward.Y, 3);
        Assert.Equal(1, ciws.NumRounds);

        // The gun holds while the player drags an aim with it.
        ciws.SetPlayerMoving(true);
        // The mission runs until the missile is within 200 units of the gun, and no about-to-fire
        // event may have come by then.
        mission.Run(10, () => mission.Enemies.Any(x => Vector2.Distance(x.Position, ciws.Position) < 200));
        var missile = mission.Enemies.Single();
        Assert.Empty(aimed);
        ciws.SetPlayerMoving(false);
        // Once the player lets go, the gun fires on its own. Both listeners see this missile once,
        // the hull keeps 8 points, and the missile counts as destroyed but not as a plane.
        mission.Run(3, () => mission.Enemies.Count == 0);

        Assert.Equal(new[] { missile }, aimed);
        Assert.Equal(new[] { missile }, fired);
        Assert.Equal(8, mission.Flagship.HitPoints);
        Assert.Equal(1, GameWorld.GameplayStats.MissilesDestroyed);
        Assert.Equal(0, GameWorld.Scores.NumPlanes);
    }

    [Fact]
    public void Enemy_missiles_damage_the_flagship_until_it_sinks_and_the_mission_is_lost()
    {
        // Missiles from the right, outside the defence gun's cone: one more than the hull can take.
        var missiles = Enumerable.Range(0, 9).Select(i => Data.Spawn("ASM", 480, 70, i)).ToArray();
        var mission = new Mission("Level1", Data.Phases(missiles));
        var ship = mission.Flagship;
        var hits = new List<int>();
        // Each damage is recorded as its amount, or as -1 when it has no origin, so the expected
        // list of eight 1s also proves every hit had an origin.
        ship.AddGameObjectDamagedListener((target, amount, origin) => hits.Add(origin.HasValue ? amount : -1));

        // Eight hits of 1 bring the hull to 0 and the ninth missile adds no hit. The sunk ship is
        // no longer the primary ship and the loss is recorded.
        mission.Run(30, () => mission.GameOvers > 0);
        Assert.Equal(Enumerable.Repeat(1, 8), hits);
        Assert.Equal(0, ship.HitPoints);
        Assert.Equal(8, GameWorld.Scores.PlayerCraftDamagedReceived);
        Assert.Equal(8, GameWorld.GameplayStats.DamageReceived);
        Assert.Equal(new[] { ship }, mission.Sunk);
        Assert.Null(mission.World.GetPrimaryShip());
        Assert.True(mission.World.DidPlayerLose());

        // Three more seconds after the sinking raise no second game over.
        mission.Run(3);
        Assert.Equal(1, mission.GameOvers);
        Assert.True(mission.World.DidPlayerLose());
    }

    [Theory]
    [InlineData("Level2", false)]
    [InlineData("Level2Patrol", true)]
    public void Phases_run_in_turn_with_their_events_and_clearing_the_last_is_a_win(string level, bool patrol)
    {
        // One missile a phase, each shot down by the flagship's defence gun; an island appears with phase 1.
        var phase = new[] { Data.Spawn("ASM", -400, 70) };
        // The island belongs to phase 1, so it is expected to be placed exactly once during the
        // three phases.
        var island = new StationaryObjectSpawn { Name = "Island1", Position = new Vector2(600, 0), Scale = 1, Phase = 1 };
        var mission = new Mission(level, Data.Phases(phase, phase, phase), new List<StationaryObjectSpawn> { island });
        mission.Run(60, () => mission.GameOvers > 0);

        // The patrol level reads its talk from Patrols/conversation1 and the other level from its
        // own folder. The one talk must match the first non-ending conversation and is flagged
        // true only for the patrol, while the end talk matches the first ending one.
        var talk = Data.Load<List<Conversation>>(patrol ? "Patrols/conversation1" : level + "/conversation");
        Assert.Equal(patrol, mission.Talks.Single().Item2);
        Assert.Equal(talk.First(x => !x.End).Sections[0].Text, mission.Talks[0].Item1[0].Text);
        Assert.Equal(talk.First(x => x.End).Sections[0].Text, mission.World.GetEndGameConversation()[0].Text);
        // Four cues in this order over the three phases.
        var expected = new[] { PlayAudioType.EnemiesDetected1, PlayAudioType.FiftyPercentComplete, PlayAudioType.FinalEnemies, PlayAudioType.RTB };
        Assert.Equal(expected, mission.Audio);

        var placed = mission.Stationary.Single();
        Assert.Same(island, placed.Item1);
        // The placed island's x must equal the map's horizontal speed from mapMovement times
        // placed.Item3.
        var speed = Data.Load<List<WorldMovement>>(level + "/mapMovement")[0].Velocity.X;
        Assert.Equal(speed * placed.Item3, placed.Item2.X, 2);

        // Phase is zero-based, so after three phases it stands at 2. One game over is raised and
        // it is a win, with one missile destroyed per phase.
        Assert.Equal(2, mission.World.Phase);
        Assert.Equal(1, mission.GameOvers);
        Assert.False(mission.World.DidPlayerLose());
        Assert.Equal(3, GameWorld.GameplayStats.MissilesDestroyed);
    }

    [Fact]
    public void Unlocked_abilities_switch_on_and_off_in_turn()
    {
        var constants = Data.Constants;
        var mission = new Mission("Level1", Data.Phases(new[] { Data.Spawn("Fighter", -520, 0, 1000) }), abilities: true);
        var ship = mission.Flagship;
        var events = new List<string>();
        // Each event is written as on or off, weapon 1 or 2, and the ability name, so the list
        // checks the order as well as the values.
        mission.World.WorldObjects.AddPowerupActivatedListener((on, weapon, ability) =>
            events.Add(on + " " + (weapon == ship.Weapon1 ? 1 : 2) + " " + ability));

        // At 0.1 s past AbilityInterval both abilities are on, with Weapon1's AutoLoad first.
        // After AbilityDuration more, both are off in the same order.
        mission.Run(constants.AbilityInterval + 0.1f);
        Assert.Equal(new[] { "True 1 AutoLoad", "True 2 ECM" }, events);
        Assert.True(ship.Weapon1.DoubleReloadActivated);
        Assert.True(ship.Weapon2.AimIndicatorMissilesActivated && ship.Weapon2.DefenceAbilityActivated);

        mission.Run(constants.AbilityDuration);
        Assert.Equal(new[] { "True 1 AutoLoad", "True 2 ECM", "False 1 AutoLoad", "False 2 ECM" }, events);
        Assert.False(ship.Weapon1.DoubleReloadActivated || ship.Weapon2.DefenceAbilityActivated);
    }

    [Theory]
    [InlineData("Level1Patrol")]
    [InlineData("Level2")]
    [InlineData("Level2Patrol")]
    [InlineData("Level3")]
    public void Demo_levels_after_level1_are_won_by_firing_the_flagship_weapon_at_the_nearest_enemy(string level)
    {
        var mission = new Mission(level);
        var weapon = mission.Flagship.Weapon1;
        // At most 120 / Mission.Step steps, that is 120 simulated seconds, stopping at the first
        // game over. Each step aims at the nearest enemy that has a launch position, then steps
        // the world directly.
        for (int i = 0; i < 120 / Mission.Step && mission.GameOvers == 0; i++)
        {
            var aim = mission.Enemies.OrderBy(x => Vector2.Distance(x.Position, weapon.Position))
                .Select(x => x.GetLaunchPosition(weapon)).FirstOrDefault(x => x.HasValue);
            if (aim.HasValue)
            {
                weapon.FireAtPosition(aim.Value);
            }
            mission.World.Update(Mission.Step);
        }
        Assert.Equal(1, mission.GameOvers);
        Assert.False(mission.World.DidPlayerLose());
    }
}

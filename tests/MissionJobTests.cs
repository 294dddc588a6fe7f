/*
 * Plays the game through its scenes with a Game driver that takes text commands such as wait,
 * click, press, move, release, key, scroll and show. The tests assert on the returned screen text,
 * on GameWorldView's state, on the save game and on the clip names Ears collected. Ears lives on
 * across scene loads and, after each frame's updates, adds the clip of every playing AudioSource
 * to one static set, which Listen empties along with AudioHelper's static state. Mission and
 * Level1 start a game and call Listen, while Shoot and Win play it on. Each test disposes its Game
 * when done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BattleGroupModel;
using UnityEngine;
using Xunit;

/// <summary>
/// Hears the sounds that play, by clip name, across scene loads.
/// </summary>
class Ears : MonoBehaviour
{
    public static HashSet<string> Heard = new HashSet<string>();

    /// <summary>
    /// Starts listening. A program starts with AudioHelper's static lists of playing sounds and its flags
    /// empty; in one test process they would still hold the sounds of earlier runs, so they are emptied.
    /// </summary>
    public static void Listen()
    {
        // Only non-public static fields are touched. Each value-type field that is not a constant
        // goes back to its default (a bool to false, an int to 0), and each List<AudioSource>
        // field is emptied in place; other reference fields keep their values.
        foreach (var field in typeof(AudioHelper).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (field.FieldType.IsValueType && !field.IsLiteral)
            {
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
            }
            else if (field.FieldType == typeof(List<AudioSource>))
            {
                ((List<AudioSource>)field.GetValue(null)).Clear();
            }
        }
        Heard.Clear();
        var ears = new GameObject("Ears");
        // DontDestroyOnLoad keeps the listener alive when Splash hands over to InGame or when the
        // menus load another scene.
        DontDestroyOnLoad(ears);
        ears.AddComponent<Ears>();
    }

    void LateUpdate()
    {
        // A sound is recorded only if it is playing at some LateUpdate, and only by clip name, so
        // hearing it again adds nothing.
        foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
        {
            if (source.isPlaying)
            {
                Heard.Add(source.clip.name);
            }
        }
    }
}

/// <summary>
/// The mission jobs, each played as a user plays it: from Splash (Level1) or with the level's prefs
/// set as the menus write them, then clicks, drags, keys and waits.
/// </summary>
public class MissionJobTests
{
    internal static GameWorldView World
    {
        get { return GameWorldView.GameWorldStatic; }
    }

    /// <summary>
    /// Builds InGame behind the menus with the level and ship prefs StartButton writes.
    /// </summary>
    internal static Game Mission(string level, string primary = "Destroyer", string secondary = "NONE", bool abilities = false)
    {
        // The prefs are written before the Restart into InGame, so that scene is built with them.
        // Listen comes after the Restart, so sounds of the menus and of earlier runs are not
        // counted. The defaults are a Destroyer, secondary "NONE" and locked abilities.
        var game = new Game("Splash");
        PlayerPrefHelper.LevelName = level;
        PlayerPrefHelper.ShipNamePrimary = primary;
        PlayerPrefHelper.ShipNameSecondary = secondary;
        PlayerPrefHelper.PrimaryShipAbility1Unlocked = PlayerPrefHelper.PrimaryShipAbility2Unlocked = abilities;
        game.Restart("InGame");
        Ears.Listen();
        game.Run("wait 0.03");
        return game;
    }

    /// <summary>
    /// Level1 from the start command, its opening conversation clicked away.
    /// </summary>
    internal static Game Level1()
    {
        var game = new Game("Splash");
        Ears.Listen();
        // Splash reaches InGame by itself within the first 2 s, as the first test asserts; the
        // click then dismisses the opening conversation.
        game.Run("wait 2", "click Sea");
        return game;
    }

    /// <summary>
    /// "X Y": the screen point of a world point.
    /// </summary>
    internal static string At(Vector3 position)
    {
        var p = Camera.main.WorldToScreenPoint(position);
        // Coordinates are truncated to whole pixels and depth is dropped: a screen point of
        // (600.7, 400.2, 12) gives "600 400".
        return (int)p.x + " " + (int)p.y;
    }

    /// <summary>
    /// Presses and releases on where the current weapon must fire to hit the first enemy it can hit.
    /// </summary>
    static bool Shoot(Game game)
    {
        foreach (var enemy in World.EnemyCrafts)
        {
            // GetLaunchPosition yields null when the current weapon cannot reach that enemy, and
            // such enemies are skipped. With the first enemy out of reach and the second in reach,
            // the shot goes to the second.
            var position = enemy.Model.GetLaunchPosition(World.currentWeapon);
            if (position != null)
            {
                game.Run("press " + At(position.Value.ToVector3Pos()), "release", "wait 0.5");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays on until the score screen shows: shows each conversation and clicks it on, and fires at whatever
    /// can be hit. Returns what was shown.
    /// </summary>
    internal static string Win(Game game)
    {
        string shown = "";
        // Runs at most 600 rounds. A paused world has a conversation up, so its text is kept and
        // it is clicked on; otherwise one shot is fired, or, with nothing in reach, half a second
        // passes. Win asserts nothing, so callers check the returned text for the outcome.
        for (int i = 0; i < 600 && !World.LevelCompleteText.renderer.enabled; i++)
        {
            if (World.IsPaused)
            {
                shown += game.Run("show", "click Sea");
            }
            else if (!Shoot(game))
            {
                game.Run("wait 0.5");
            }
        }
        return shown + game.Run("show");
    }

    static PlayerCraftView Ship(PlayerCraftType type)
    {
        // Single throws unless exactly one player craft of that type exists.
        return World.PlayerCrafts.Single(x => x.Model.PlayerCraftType == type);
    }

    [Fact]
    public void Mission_start_shows_the_level_ships_turrets_conversation_music_and_rating()
    {
        using (var game = new Game("Splash"))
        {
            var screen = game.Run("wait 2", "show");
            Assert.Contains("Scene: InGame", screen);
            Assert.Contains("Welcome aboard, Commander. Radar shows | enemy fighters closing from the west.", screen);
            Assert.Contains("(0)", screen);
            Assert.Contains("[Turret1]\n[Turret2]", screen.Replace("\r", ""));
            Assert.Equal(PlayerCraftType.Destroyer, World.PlayerCrafts.Single().Model.PlayerCraftType);
            Assert.Equal("MusicMission", World.Music.audio.clip.name);
            Assert.True(World.Music.audio.isPlaying);

            // While the opening conversation is up, game time stands still, so three seconds of
            // waiting must leave it unchanged; after the click it runs on.
            float time = World.GameTime;
            game.Run("wait 3");
            Assert.Equal(time, World.GameTime);
            screen = game.Run("click Sea", "wait 1", "show");
            Assert.DoesNotContain("Welcome aboard", screen);
            Assert.True(World.GameTime > time + 0.9f);
            Assert.Equal(8, World.PlayerCrafts.Single().Model.Weapon1.NumRounds);
            Assert.Equal("MusicLoopMission", World.MusicLoop.audio.clip.name);
            Assert.True(World.MusicLoop.audio.isPlaying);
        }
    }

    [Fact]
    public void Aim_and_fire_kills_enemies_and_failed_shots_bring_the_no_ammo_cues_and_hints()
    {
        using (var game = Level1())
        {
            // Five rounds or more for 15 s: the multiple-launch hint.
            game.Run("wait 16");
            var hint = UnityEngine.Object.FindObjectOfType(typeof(SingleShipTutorial)) as SingleShipTutorial;
            Assert.Equal("MultipleLaunches", hint.transform.GetChild(0).renderer.material.name);
            game.Run("wait 5");

            // The press alone starts an aim with a white pointer. Moving to 10 320, a point out of
            // the weapon's reach, puts the pointer at world (-470, 0, -300) and clears its green
            // channel. Moving onto the first enemy's launch position and releasing then fires one
            // of the eight rounds.
            game.Run("press 600 400");
            var pointer = World.currentAims.Single().TargetPointer;
            Assert.Equal(Color.white.g, pointer.renderer.sharedMaterial.color.g);
            game.Run("move 10 320");
            Assert.Equal(new Vector3(-470, 0, -300), pointer.transform.position);
            Assert.Equal(0f, pointer.renderer.sharedMaterial.color.g);
            var enemy = World.EnemyCrafts.First();
            game.Run("move " + At(enemy.Model.GetLaunchPosition(World.currentWeapon).Value.ToVector3Pos()), "release");
            Assert.Equal(7, World.World.GetPrimaryShip().Weapon1.NumRounds);
            // Three seconds later the aim pointer is gone and the kill has given 100 points.
            game.Run("wait 3");
            Assert.False(pointer.gameObject.active);
            Assert.Equal(100, GameWorld.Scores.Points);
            Assert.Contains("(20)", game.Run("show"));

            // With the UI debug flag set, a hitting shot still ends its aim, and the next press aims again.
            World.DEBUG_UIDisabled = true;
            enemy = World.EnemyCrafts.First();
            game.Run("press " + At(enemy.Model.GetLaunchPosition(World.currentWeapon).Value.ToVector3Pos()), "release");
            Assert.Empty(World.currentAims);
            game.Run("press 600 400");
            Assert.Single(World.currentAims);
            game.Run("release", "wait 3");
            World.DEBUG_UIDisabled = false;

            // Three shots out of range in a row: the no-ammo sound, then the voice line and the reload hint.
            game.Run("press 10 320", "release", "press 10 320", "release");
            Assert.Contains("NoAmmo", Ears.Heard);
            Assert.DoesNotContain("NoAmmunitionVO", Ears.Heard);
            game.Run("press 10 320", "release");
            Assert.Contains("NoAmmunitionVO", Ears.Heard);
            hint = UnityEngine.Object.FindObjectOfType(typeof(SingleShipTutorial)) as SingleShipTutorial;
            Assert.Equal("Reload", hint.transform.GetChild(0).renderer.material.name);

            // Out of rounds, an aim shows the no-ammo marker.
            while (World.World.GetPrimaryShip().Weapon1.NumRounds > 0)
            {
                // The loop ends only when the rounds reach zero, so the press below finds the
                // weapon empty and its aim shows the marker.
                game.Run("press 500 380", "release", "wait 0.4");
            }
            Assert.Contains("No ammo", game.Run("press 500 380", "show", "release"));
        }
    }

    [Fact]
    public void A_turret_press_selects_its_weapon_for_the_drag_and_an_unusable_one_refuses()
    {
        using (var game = Mission("Level2Patrol", "Destroyer", "Armidale"))
        {
            // The submerged enemy looked up below must exist after these four seconds, or Single
            // throws.
            game.Run("click Sea", "wait 4");
            var armidale = Ship(PlayerCraftType.Armidale);
            var torpedo = armidale.Model.Weapon2;
            // The press lands on the screen point of the Armidale's Turret2, which selects that
            // ship's second weapon rather than the flagship's.
            var turret = At(armidale.transform.Find("Turret2").position);
            game.Run("press " + turret);
            Assert.Same(torpedo, World.currentWeapon);
            Assert.Contains("HeliSelected", Ears.Heard);
            Assert.True(armidale.selected2.GetComponent<Selection>().PlayingSelectionAnimation);
            var sub = World.EnemyCrafts.Single(x => x.Model.GameObjectType == GameObjectType.Submerged);
            game.Run("move " + At(sub.Model.GetLaunchPosition(torpedo).Value.ToVector3Pos()), "release");
            Assert.Equal(1, torpedo.NumRounds);
            Assert.Same(World.World.GetPrimaryShip().Weapon1, World.currentWeapon);

            // Pressing the same turret right after its shot is refused: no aim starts, and a
            // NoAmmo marker sits over the Armidale until it hides within 1.1 s.
            game.Run("press " + turret);
            Assert.Contains("NoAmmoSecondary", Ears.Heard);
            var marker = UnityEngine.Object.FindObjectsOfType(typeof(NoAmmo)).Cast<NoAmmo>().Single(x => x.renderer.enabled);
            Assert.Equal(armidale.transform.position, marker.transform.position);
            Assert.Empty(World.currentAims);
            game.Run("release", "wait 1.1");
            Assert.False(marker.gameObject.active);
            Assert.Same(World.World.GetPrimaryShip().Weapon1, World.currentWeapon);
        }
    }

    [Fact]
    public void Space_and_the_wheel_switch_ships_and_a_right_aim_fires_the_second_weapon_once()
    {
        using (var game = Mission("Level2Patrol", "Destroyer", "Armidale"))
        {
            var flagship = World.World.GetPrimaryShip();
            var armidale = Ship(PlayerCraftType.Armidale).Model;
            // Space moves the selection from the flagship to the Armidale. The wheel then steps
            // between the two ships: scroll 1 goes back to the flagship and scroll -1 to the
            // Armidale again.
            game.Run("click Sea", "key Space");
            Assert.Same(armidale.Weapon1, World.currentWeapon);
            game.Run("scroll 1");
            Assert.Same(flagship.Weapon1, World.currentWeapon);
            // A right-button press aims the selected ship's second weapon. The release fires
            // exactly one of its rounds, leaves the flagship's eight rounds alone and hands the
            // selection back to the flagship.
            game.Run("scroll -1", "press 400 250 right");
            Assert.Same(armidale.Weapon2, World.currentWeapon);
            game.Run("release");
            Assert.Equal(1, armidale.Weapon2.NumRounds);
            Assert.Equal(8, flagship.Weapon1.NumRounds);
            Assert.Same(flagship.Weapon1, World.currentWeapon);
        }
    }

    [Fact]
    public void Defence_guns_fire_by_themselves_and_their_cones_show_when_they_reload()
    {
        using (var game = Mission("Level3", "Destroyer", "Armidale"))
        {
            var fired = new HashSet<string>();
            var colours = new HashSet<string>();
            game.Run("click Sea");
            // 60 samples a quarter-second apart cover 15 s, and both sets keep whatever was seen
            // at any sample.
            for (int i = 0; i < 60; i++)
            {
                game.Run("wait 0.25");
                // A gun counts as having fired if the particle emitter on the object with that
                // name is emitting at a sample.
                foreach (var gun in new[] { "CIWS", "50Cal" }.Where(x => GameObject.Find(x).particleEmitter.emit))
                {
                    fired.Add(gun);
                }
                foreach (var cone in new[] { World.DamageCone, World.DamageCone2 })
                {
                    // Each sample pairs whether the cone's weapon is fully reloaded with the green
                    // channel of the cone's colour.
                    bool ready = cone.Weapon.NormalizedReloadTime == 1;
                    colours.Add(ready + " " + cone.image.renderer.material.color.g);
                }
            }
            // Sets have no order; sorting descending puts "CIWS" before "50Cal" because "C" sorts
            // after "5".
            Assert.Equal(new[] { "CIWS", "50Cal" }, fired.OrderByDescending(x => x));
            Assert.Contains("CIWSFire", Ears.Heard);
            Assert.Contains("FiftyCalLaunch", Ears.Heard);
            // Exactly two pairings may occur: a reloading cone at green 0.5 and a ready one at 1.
            // "False 0.5" sorts before "True 1".
            Assert.Equal(new[] { "False 0.5", "True 1" }, colours.OrderBy(x => x));
        }
    }

    [Fact]
    public void Enemies_appear_and_their_hits_flash_shake_alarm_smoke_and_emp_the_ship()
    {
        using (var game = Mission("Level3", "Cyclone", "Armidale"))
        {
            game.Run("click Sea");
            var cyclone = Ship(PlayerCraftType.Cyclone);
            bool flashed = false, shaken = false;
            // Samples every 0.1 s for up to 30 s and stops once the Cyclone is disabled. The |=
            // keeps a flash or shake seen at any sample, because the effects are only looked at
            // between waits.
            for (int i = 0; i < 300 && !cyclone.Model.Disabled; i++)
            {
                game.Run("wait 0.1");
                flashed |= World.HitBorder.renderer.enabled;
                shaken |= World.CameraShaker.animation.isPlaying;
            }
            Assert.True(flashed && shaken);
            Assert.Contains("JetAppears", Ears.Heard);
            Assert.Contains("Alarms", Ears.Heard);
            Assert.True(cyclone.transform.Find("Electricity").gameObject.active);
            // While the Cyclone is disabled its first weapon refuses the point (100, 70). After
            // 5.1 s more the electricity effect is off again and one smoke effect remains.
            Assert.Equal(FireAtPositionResult.CannotHitTarget, cyclone.Model.Weapon1.CanFire(new BattleGroupModel.Vector2(100, 70)));
            game.Run("wait 5.1");
            Assert.False(cyclone.transform.Find("Electricity").gameObject.active);
            Assert.Equal(1, cyclone.transform.Find("DamageSmoke1").childCount);
        }
        using (var game = Level1())
        {
            game.Run("wait 5");
            var finger = UnityEngine.Object.FindObjectOfType(typeof(HelpPointer)) as HelpPointer;
            // The help pointer names the enemy it follows, and its x offset from that enemy must
            // be the same, to one decimal place, a second later.
            var enemy = World.GetEnemy(finger.FollowEnemy);
            var offset = finger.transform.position - enemy.transform.position;
            game.Run("wait 1");
            Assert.Equal(offset.x, (finger.transform.position - enemy.transform.position).x, 1);
        }
    }

    [Fact]
    public void Unlocked_abilities_switch_on_with_sound_voice_flash_and_effect_and_subs_bring_the_ping()
    {
        using (var game = Mission("Level1", abilities: true))
        {
            var ship = World.PlayerCrafts.Single();
            // 25.2 s after the conversation both abilities are on. Ten seconds later the double
            // reload has ended and the first selection material is back to Selection1.
            game.Run("click Sea", "wait 25.2");
            Assert.True(ship.Model.Weapon1.DoubleReloadActivated);
            Assert.True(ship.Model.Weapon2.DefenceAbilityActivated);
            Assert.True(new[] { "AbilityActivated", "VOAutoLoadActivated", "VOECMActivated" }.All(Ears.Heard.Contains));
            Assert.True(ship.selected1.animation["SelectionSelected"].enabled);
            Assert.Equal("Selection5", ship.selected1.renderer.sharedMaterial.name);
            Assert.Equal("Selection6", ship.selected2.renderer.sharedMaterial.name);
            game.Run("wait 10");
            Assert.False(ship.Model.Weapon1.DoubleReloadActivated);
            Assert.Equal("Selection1", ship.selected1.renderer.sharedMaterial.name);
        }
        foreach (bool ping in new[] { true, false })
        {
            // The loop passes ping as the abilities flag, so a Submarine flagship must play "Ping"
            // within 6 s exactly when its abilities are unlocked.
            using (var game = Mission("Level2Patrol", "Submarine", "Armidale", ping))
            {
                game.Run("click Sea", "wait 6");
                Assert.Equal(ping, Ears.Heard.Contains("Ping"));
            }
        }
    }

    [Fact]
    public void The_pause_menu_pauses_and_continues_replays_and_returns_to_the_menu()
    {
        using (var game = Level1())
        {
            // The pause menu's three buttons appear in the shown text, and game time stands still
            // over the 2 s wait while the menu is open.
            var screen = game.Run("wait 1", "click PauseButton", "show");
            Assert.Contains("[Continue]\n[Replay]\n[MainMenu]", screen.Replace("\r", ""));
            float time = World.GameTime;
            game.Run("wait 2");
            Assert.Equal(time, World.GameTime);
            Assert.True(World.loading.renderer.enabled);
            screen = game.Run("click Continue", "wait 1", "show");
            Assert.DoesNotContain("[Replay]", screen);
            Assert.True(World.GameTime > time);

            // Replay restarts Level1 from its opening conversation with game time back near zero.
            // MainMenu then loads the menu scene with Level1 still the selected level.
            screen = game.Run("click PauseButton", "click Replay", "wait 1", "show");
            Assert.Contains("Welcome aboard", screen);
            Assert.Equal("Level1", World.CurrentLevelName);
            Assert.True(World.GameTime < 0.1f);

            screen = game.Run("click Sea", "click PauseButton", "click MainMenu", "wait 3", "show");
            Assert.Contains("Scene: MainMenu", screen);
            Assert.Contains("[Level1]\n(selected)", screen.Replace("\r", ""));
        }
    }

    [Fact]
    public void Winning_shows_the_score_saves_the_progress_and_the_map_selects_the_next_level()
    {
        using (var game = Level1())
        {
            // Win returns every conversation shown on the way plus the score screen, so both the
            // closing line and the score line can be found in it.
            var screen = Win(game);
            Assert.Contains("VORTB", Ears.Heard);
            Assert.Contains("The coast is clear. Return to base.", screen);
            Assert.Contains("Mission Complete | Confirmed Kills: 5 | Damage Sustained: 0 | Rating: 100% (Highest Rating: 100%) | Ship XP: +500", screen);
            // Eight seconds on, the rating shows with three stars, and the third growing star has
            // been hidden again.
            screen = game.Run("wait 8", "show");
            Assert.Contains("100%\n*\n*\n*", screen.Replace("\r", ""));
            Assert.False(World.StarsGrow[2].renderer.enabled);
            Assert.Contains("ScoreScreenScoreStar3", Ears.Heard);

            // Both the save game in memory and the save string read with index 0 must hold the win
            // and the unlocked Level1Patrol.
            var save = SaveGameManager.Instance.CurrentSaveGame;
            Assert.True(save.IsLevelComplete("Level1") && save.IsLevelUnlocked("Level1Patrol"));
            Assert.Equal(3, save.GetMaxStars("Level1"));
            Assert.Equal(500, save.GetShip(PlayerCraftType.Destroyer).CurrentXP);
            Assert.Equal(5, save.Stats.AircraftDestroyed);
            Assert.Contains(save.Medals, x => x.Unlocked);
            Assert.Contains("\"Level1Patrol\"", PlayerPrefHelper.GetSaveGameString(0));

            // Back on the menu, the next level, Level1Patrol, is the one selected.
            screen = game.Run("click MainMenu", "wait 3", "show");
            Assert.Contains("[Level1Patrol]\n(selected)", screen.Replace("\r", ""));
        }
    }

    [Fact]
    public void Losing_the_flagship_sinks_it_and_fails_the_mission_saving_only_the_stats()
    {
        using (var game = Mission("Level1Patrol", "Cyclone"))
        {
            game.Run("click Sea");
            var ship = World.PlayerCrafts.Single();
            // The Cyclone is the only ship in Level1Patrol, and the loop gives it up to 60 s to be
            // sunk.
            for (int i = 0; i < 60 && !ship.IsDead; i++)
            {
                game.Run("wait 1");
            }
            Assert.Contains("VOAbandonShip", Ears.Heard);
            Assert.True(ship.transform.Find("ImageParent").animation["sinking"].enabled);
            var screen = game.Run("wait 4", "show");
            // A failed mission shows kills and damage but no rating and no stars. The save records
            // the six damage points, but the level stays incomplete and no XP is added.
            Assert.Contains("Flagship Destroyed: Mission Failed | Confirmed Kills: 0 | Damage Sustained: 6 |", screen);
            Assert.DoesNotContain("Rating", screen);
            Assert.DoesNotContain("*", screen);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>(), x => x.name == "ShipExplosion (Clone)");
            game.Run("wait 4");
            // Unity's == reports a destroyed object as null, so this checks that the sunk ship has
            // been destroyed.
            Assert.True(ship == null);

            var save = SaveGameManager.Instance.CurrentSaveGame;
            Assert.False(save.IsLevelComplete("Level1Patrol"));
            Assert.Equal(0, save.GetShip(PlayerCraftType.Cyclone).CurrentXP);
            Assert.Equal(6, save.Stats.DamageReceived);
        }

        // The flagship sinks after the other ship, whose sinking has faded the CIWS launch sound out already.
        using (var game = Mission("Level2Patrol", "Cyclone", "Armidale"))
        {
            var flagship = Ship(PlayerCraftType.Cyclone);
            var other = Ship(PlayerCraftType.Armidale);
            for (int i = 0; i < 60 && !flagship.IsDead; i++)
            {
                // There is no opening click here, so any conversation that pauses the game is
                // clicked away; otherwise a second passes. The loop ends once the flagship is
                // dead.
                game.Run(World.IsPaused ? "click Sea" : "wait 1");
            }
            Assert.True(other.IsDead);
            game.Run("wait 8");
            Assert.True(flagship == null);
        }
    }

    [Fact]
    public void Every_level_behind_the_licence_check_loads_and_is_won()
    {
        // Levels 3 to 10 give 14 missions: Level3Patrol alone for 3, Level10 alone for 10, and
        // LevelN and LevelNPatrol for each of 4 to 9.
        for (int n = 3; n <= 10; n++)
        {
            foreach (var level in n == 10 ? new[] { "Level10" } : n == 3 ? new[] { "Level3Patrol" } : new[] { "Level" + n, "Level" + n + "Patrol" })
            {
                // Each level is built from Splash with a Destroyer and an Armidale. Win must reach
                // the score screen, and the level name must still be the one asked for.
                using (var game = Mission(level, "Destroyer", "Armidale"))
                {
                    Assert.Contains("Mission Complete", Win(game));
                    Assert.Equal(level, World.CurrentLevelName);
                }
            }
        }
    }
}

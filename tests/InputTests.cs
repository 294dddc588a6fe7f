using System.Collections.Generic;
using System.Linq;
using BattleGroupModel;
using UnityEngine;
using Xunit;

/// <summary>
/// An object put in front of the sea that records the messages it gets and refuses to be the mover.
/// </summary>
class Refuser : MonoBehaviour
{
    public List<string> Got = new List<string>();

    void OnClick(OnClickInfo info)
    {
        Got.Add("OnClick");
        info.DontSelectAsMover = true;
    }

    void OnUp(OnUpInfo info)
    {
        Got.Add("OnUp");
    }
}

/// <summary>
/// The input class's rules in the InGame scene, and the save game through the Serializer.
/// </summary>
public class InputTests
{
    [Fact]
    public void A_press_goes_front_to_back_until_consumed_and_only_its_mover_gets_the_release()
    {
        using (var game = MissionJobTests.Level1())
        {
            var world = MissionJobTests.World;
            var ship = world.World.GetPrimaryShip();

            // The pause button consumes the press: the sea behind it does not start an aim.
            game.Run("press PauseButton");
            Assert.Empty(world.currentAims);
            game.Run("release");
            Assert.True(world.IsPaused);
            game.Run("click Continue");

            // The refuser in front gets the press but not the release; the sea behind becomes the mover and
            // fires on the release, though the mouse is over the pause button by then.
            var front = new GameObject("Front");
            front.transform.position = new Vector3(100, 0, -100);
            front.AddComponent<BoxCollider>().size = new Vector3(50, 50, 1);
            var refuser = front.AddComponent<Refuser>();
            game.Run("press 580 320", "move PauseButton", "release");
            Assert.Equal(new[] { "OnClick" }, refuser.Got);
            Assert.Equal(7, ship.Weapon1.NumRounds);
            Assert.False(world.IsPaused);

            // A turret refuses too: its press selects the gun, and the release over the sea turns it there.
            game.Run("press Turret2");
            Assert.Same(ship.Weapon2, world.currentWeapon);
            game.Run("move " + MissionJobTests.At(new Vector3(200, -200, 0)), "release");
            Assert.Equal(-1, ship.Weapon2.Forward.Y, 3);
            Assert.Same(ship.Weapon1, world.currentWeapon);
        }
    }

    [Fact]
    public void A_save_game_goes_through_the_serializer_and_back_with_its_progress()
    {
        var crafts = Data.Crafts;
        var constants = Data.Constants;
        var medals = Data.Medals;
        var save = new SaveGame();
        save.CreateNewSaveGame("Test1", crafts, constants, medals);
        save.Stats.AddStats(new GameplayStats { AircraftDestroyed = 4, DamageReceived = 2 });
        save.LevelCompleted("Level1", 100, PlayerCraftType.Destroyer, PlayerCraftType.NONE, new List<Medal>());
        save.LevelCompleted("Level1Patrol", 70, PlayerCraftType.Destroyer, PlayerCraftType.NONE, new List<Medal>());
        save.GetShip(PlayerCraftType.Destroyer).UnlockAbility(1, save.GetDataForShip(PlayerCraftType.Destroyer));
        save.Medals[2].Unlocked = true;

        var copy = Serializer.DeserializeString<SaveGame>(Serializer.Serialize(save));
        copy.SetData(crafts, constants, medals);
        Assert.Equal(4, copy.Stats.AircraftDestroyed);
        Assert.Equal(2, copy.Stats.DamageReceived);
        Assert.True(copy.IsLevelComplete("Level1Patrol") && copy.IsLevelUnlocked("Level2") && !copy.IsLevelUnlocked("Level2Patrol"));
        Assert.Equal(new[] { 3, 2 }, new[] { copy.GetMaxStars("Level1"), copy.GetMaxStars("Level1Patrol") });
        Assert.Equal(5, copy.NumStars);
        var ship = copy.GetShip(PlayerCraftType.Destroyer);
        Assert.Equal(850, ship.CurrentXP);
        Assert.True(ship.Ability2Unlocked && !ship.Ability1Unlocked);
        Assert.Equal(new[] { 2 }, copy.Medals.Select((x, i) => x.Unlocked ? i : -1).Where(i => i >= 0));
        Assert.Equal(8, copy.GetDataForShip(PlayerCraftType.Destroyer).HullStrength);
        Assert.Equal(2, copy.GetStarsForPercentage(70, true));
        Assert.False(copy.IsShipUnlocked(PlayerCraftType.Submarine));
    }
}

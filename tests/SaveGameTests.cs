/*
 * Exercises the save model against the shared static data: level completion records, unlock
 * chains, ship XP and abilities, ship purchases with stars, and medal awards. Each test builds its
 * own save through NewSave and drives it mostly through LevelCompleted, usually via Complete, then
 * checks the save's query methods.
 */
using System.Collections.Generic;
using System.Linq;
using BattleGroupModel;
using Xunit;

public class SaveGameTests
{
    /// <summary>
    /// Builds a save named Test from the shared crafts, constants and medals tables.
    /// </summary>
    private static SaveGame NewSave()
    {
        var save = new SaveGame();
        save.CreateNewSaveGame("Test", Data.Crafts, Data.Constants, Data.Medals);
        return save;
    }

    /// <summary>
    /// Passes an empty medal list, so any medals earned here are dropped. Returns the XP that
    /// LevelCompleted awards.
    /// </summary>
    private static int Complete(SaveGame save, string level, int percent, PlayerCraftType ship1 = PlayerCraftType.Destroyer, PlayerCraftType ship2 = PlayerCraftType.NONE)
    {
        return save.LevelCompleted(level, percent, ship1, ship2, new List<Medal>());
    }

    [Fact]
    public void Completing_levels_unlocks_the_next_and_keeps_the_best_stars_and_rating()
    {
        var save = NewSave();
        Assert.True(save.IsLevelUnlocked("Level1"));
        Assert.False(save.IsLevelComplete("Level1"));
        Assert.False(save.IsLevelUnlocked("Level1Patrol"));

        Complete(save, "Level1", 65);
        Assert.True(save.IsLevelComplete("Level1"));
        Assert.True(save.IsLevelUnlocked("Level1Patrol"));
        // A 65 percent run is worth 2 stars, and the save's star total matches this level's best.
        Assert.Equal(2, save.GetMaxStars("Level1"));
        Assert.Equal(2, save.NumStars);

        Complete(save, "Level1", 95);
        Complete(save, "Level1", 40);
        // Stars keep the best run rather than the sum: after runs worth 2, 3 and fewer stars, both
        // the level and the total stay at 3.
        Assert.Equal(3, save.GetMaxStars("Level1"));
        Assert.Equal(3, save.NumStars);
        Assert.Equal(95, save.GetHighestPercentage("Level1"));
        // With false as its second argument, even 100 percent maps to 0 stars.
        Assert.Equal(0, save.GetStarsForPercentage(100, false));

        // A 20 percent run earns no stars but still counts as a completion, so the next level
        // unlocks.
        Complete(save, "Level1Patrol", 20);
        Assert.Equal(0, save.GetMaxStars("Level1Patrol"));
        Assert.True(save.IsLevelUnlocked("Level2"));
        // Level10 opens from Level9Patrol alone, with none of the levels in between played.
        Complete(save, "Level9Patrol", 50);
        Assert.True(save.IsLevelUnlocked("Level10"));

        // The static data is not stored in the save.
        Assert.DoesNotContain("Level1Description", Serializer.Serialize(save));
    }

    [Fact]
    public void Ship_xp_from_missions_earns_ability_unlocks()
    {
        var save = NewSave();
        var data = save.GetDataForShip(PlayerCraftType.Armidale);
        var ship = save.GetShip(PlayerCraftType.Armidale);
        Assert.Null(save.GetShip(PlayerCraftType.NONE));
        Assert.Null(save.GetShip(PlayerCraftType.NoSelection));

        // At zero XP, asking for index 1 leaves Ability2 locked.
        ship.UnlockAbility(1, data);
        Assert.False(ship.Ability2Unlocked);

        // Both ships in the mission gain the same XP, 100 percent times XPPerPercent.
        int xp = Complete(save, "Level1", 100, PlayerCraftType.Destroyer, PlayerCraftType.Armidale);
        Assert.Equal(100 * Data.Constants.XPPerPercent, xp);
        Assert.Equal(xp, ship.CurrentXP);
        Assert.Equal(xp, save.GetShip(PlayerCraftType.Destroyer).CurrentXP);

        Complete(save, "Level1", 40, PlayerCraftType.Armidale);
        // The extra 40 percent run puts the ship between the two thresholds. Index 1 (Ability2)
        // can unlock there, but index 0 (Ability1) needs Level2XPUnlocksAt.
        Assert.InRange(ship.CurrentXP, data.Level1XPUnlocksAt, data.Level2XPUnlocksAt - 1);
        ship.UnlockAbility(1, data);
        ship.UnlockAbility(0, data);
        Assert.True(ship.Ability2Unlocked);
        Assert.False(ship.Ability1Unlocked);

        ship.CurrentXP = data.Level2XPUnlocksAt;
        ship.UnlockAbility(0, data);
        Assert.True(ship.Ability1Unlocked);
    }

    [Fact]
    public void A_ship_is_bought_with_stars_once_unlocked_and_affordable()
    {
        var save = NewSave();
        var sub = PlayerCraftType.Submarine;
        int price = save.GetDataForShip(sub).StarsToBuy;
        // The Destroyer, Cyclone and Armidale are owned from the start.
        Assert.True(save.IsShipPurchased(PlayerCraftType.Destroyer) && save.IsShipPurchased(PlayerCraftType.Cyclone) && save.IsShipPurchased(PlayerCraftType.Armidale));
        Assert.False(save.IsShipPurchased(sub));

        save.NumStars = price;
        Assert.False(save.IsShipUnlocked(sub));
        // Having enough stars is not enough while the ship is still locked.
        Assert.False(save.PurchaseShip(sub));

        // Completing Level2Patrol, even at 0 percent, unlocks the submarine.
        Complete(save, "Level2Patrol", 0);
        save.NumStars = price - 1;
        Assert.True(save.IsShipUnlocked(sub));
        Assert.False(save.CanPlayerAfford(sub));
        Assert.False(save.PurchaseShip(sub));

        save.NumStars = price + 1;
        // With price + 1 stars the purchase leaves exactly 1. A second purchase fails and takes
        // nothing.
        Assert.True(save.PurchaseShip(sub));
        Assert.True(save.IsShipPurchased(sub));
        Assert.Equal(1, save.NumStars);
        Assert.False(save.PurchaseShip(sub));
        Assert.Equal(1, save.NumStars);
    }

    [Fact]
    public void Medals_unlock_once_when_their_stat_reaches_the_amount()
    {
        var save = NewSave();
        var mission = new GameplayStats { AircraftDestroyed = 20 };
        // The mission's stats are added to the save before save.LevelCompleted, which then checks
        // medal thresholds.
        mission.LevelCompleted("Level1", 0, PlayerCraftType.Destroyer, PlayerCraftType.NONE);
        save.Stats.AddStats(mission);
        var unlocked = new List<Medal>();
        save.LevelCompleted("Level1", 80, PlayerCraftType.Destroyer, PlayerCraftType.NONE, unlocked);
        Assert.Equal(new[] { MedalType.FirstMission, MedalType.IntactMission }, unlocked.Select(x => x.MedalType));

        // This brings AircraftDestroyed to 30, which earns AirDefence. Medals already unlocked are
        // not reported again.
        save.Stats.AddStats(new GameplayStats { AircraftDestroyed = 10, DamageReceived = 3 });
        unlocked.Clear();
        save.LevelCompleted("Level1Patrol", 80, PlayerCraftType.Destroyer, PlayerCraftType.NONE, unlocked);
        Assert.Equal(new[] { MedalType.AirDefence }, unlocked.Select(x => x.MedalType));
        Assert.Equal(3, save.Medals.Count(x => x.Unlocked));
        Assert.Equal(30, save.Stats.GetStat("AircraftDestroyed"));
        Assert.Equal(1, save.Stats.GetStat("UniqueShipsUsed"));
    }
}

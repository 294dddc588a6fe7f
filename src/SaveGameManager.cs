/*
 * Keeps one persistent manager that loads the static game data once, holds the current slot's save
 * game in memory and writes it back to PlayerPrefs after each change. Awake sets up the single
 * instance and reads the stored slot. The first read of CurrentSaveGame loads or creates that
 * slot's save through GetSaveGame, which caches it. LevelCompleted, PurchaseShip and UnlockAbility
 * change the cached save and then call SaveGame, which stores the serialized string and a progress
 * fraction for the slot.
 */
using System.Collections.Generic;
using System.Linq;
using BattleGroupModel;
using UnityEngine;

public class SaveGameManager : MonoBehaviour
{
    private static SaveGameManager instance = null;
    public static SaveGameManager Instance
    {
        get
        {
            return instance;
        }
    }

    private int currentSlot;

    /// <summary>
    /// A second instance destroys its own GameObject; the first one survives scene loads and keeps
    /// its slot and loaded data.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            GameObject.DontDestroyOnLoad(gameObject);
            currentSlot = PlayerPrefHelper.CurrentSlot;
            InitRequiredData();
        }
    }

    public List<PlayerCraftData> playerCraftData;
    public GameplayConstants gameplayConstants;
    public List<MedalData> medals;

    /// <summary>
    /// Loads the craft, constants and medal definitions from resources under "levels/"; they must
    /// be loaded before any save is built, because SetData and CreateNewSaveGame receive them.
    /// </summary>
    private void InitRequiredData()
    {
        string resourcePath = "levels/";

        playerCraftData = Serializer.DeserializeResource<List<PlayerCraftData>>(resourcePath + "playercraft").ToList();
        gameplayConstants = Serializer.DeserializeResource<GameplayConstants>(resourcePath + "gameplayConstants");
        medals = Serializer.DeserializeResource<List<MedalData>>(resourcePath + "medals").ToList();
    }

    void Start()
    {
        gameCenterHelper = GameCenterHelper.Instance;
    }
    
    
    private GameCenterHelper gameCenterHelper;

    /// <summary>
    /// Loads lazily: while nothing is cached, both branches load the slot held in currentSlot and
    /// cache it, so later reads return the same object.
    /// </summary>
    public BattleGroupModel.SaveGame CurrentSaveGame
    {
        get
        {
            if (currentSaveGame == null)
            {
                if (currentSlot == 0)
                {
                    return GetSaveGame(0);
                }
                else
                {
                    return GetSaveGame(currentSlot);
                }
            }
            else
            {
                return currentSaveGame;
            }
        }
    }

    public bool SaveGameLoaded
    {
        get
        {
            return currentSaveGame != null;
        }
    }

    private BattleGroupModel.SaveGame currentSaveGame;

    public BattleGroupModel.SaveGame GetSaveGame(int SlotNumber)
    {
        currentSaveGame = GetSaveGameInternal(SlotNumber);
        return currentSaveGame;
    }

    public bool DoesSaveExist(int SlotNumber)
    {
        string serialized = PlayerPrefHelper.GetSaveGameString(SlotNumber);
        return !string.IsNullOrEmpty(serialized);
    }

    /// <summary>
    /// Sets currentSlot to the requested slot before reading, so later saves go to that slot. A
    /// missing or empty string creates and stores a new save; otherwise the deserialized save
    /// receives the loaded definitions.
    /// </summary>
    private BattleGroupModel.SaveGame GetSaveGameInternal(int SlotNumber)
    {
        currentSlot = SlotNumber;
        string serialized = PlayerPrefHelper.GetSaveGameString(SlotNumber);
        if (string.IsNullOrEmpty(serialized))
        {
            return CreateNewSaveGame(SlotNumber);
        }
        else
        {
            var deserialized = Serializer.DeserializeString<BattleGroupModel.SaveGame>(serialized);
            deserialized.SetData(playerCraftData, gameplayConstants, medals);

            return deserialized;
        }
    }

    /// <summary>
    /// Stores the new save right away, so DoesSaveExist reports true for the slot afterwards.
    /// </summary>
    private BattleGroupModel.SaveGame CreateNewSaveGame(int slotNumber)
    {
        BattleGroupModel.SaveGame newSaveGame = new BattleGroupModel.SaveGame();
        newSaveGame.CreateNewSaveGame("Test1", playerCraftData, gameplayConstants, medals);
        SaveGame(newSaveGame, slotNumber);
        return newSaveGame;
    }

    /// <summary>
    /// GetPercentComplete(slotNumber) reloads the slot just written through GetSaveGame, which
    /// replaces currentSaveGame with that freshly deserialized copy and sets currentSlot to
    /// slotNumber.
    /// </summary>
    private void SaveGame(BattleGroupModel.SaveGame saveGame, int slotNumber)
    {
        string serialized = Serializer.Serialize(saveGame);
        PlayerPrefHelper.SetSaveGameString(slotNumber, serialized);
        PlayerPrefHelper.SetSaveGameProgress(slotNumber, GetPercentComplete(slotNumber));
    }

    /// <summary>
    /// On a win, records the level in stats, adds the stats to the save and lets the save compute
    /// the XP and fill medalsUnlocked. On a loss, only the stats are added and 0 XP is returned.
    /// </summary>
    internal int LevelCompleted(string levelName, int percent, BattleGroupModel.PlayerCraftType ship1, BattleGroupModel.PlayerCraftType ship2, BattleGroupModel.GameplayStats stats, bool won)
    {
        int xpEarned = 0;
        if (won)
        {
            var medalsUnlocked = new List<BattleGroupModel.Medal>();
            stats.LevelCompleted(levelName, stats.DamageReceived, ship1, ship2);
            CurrentSaveGame.Stats.AddStats(stats);
            xpEarned = CurrentSaveGame.LevelCompleted(
                                                    levelName,
                                                    percent,
                                                    ship1,
                                                    ship2,
                                                    medalsUnlocked
                                                    );

            if (gameCenterHelper != null)
            {
            }

            if (medalsUnlocked.Count > 0)
            {
                PlayerPrefHelper.MedalUnlocked = true;
            }
        }
        else
        {
            CurrentSaveGame.Stats.AddStats(stats);
        }

        // currentSaveGame is set at this point because CurrentSaveGame was read above, which loads
        // it if needed.
        SaveGame(currentSaveGame, currentSlot);
        return xpEarned;
    }

    internal void DeleteSaveGame(int slotNumber)
    {
        PlayerPrefHelper.DeleteSaveGame(slotNumber);
    }

    /// <summary>
    /// Writes the save whether or not the purchase succeeded.
    /// </summary>
    internal bool PurchaseShip(PlayerCraftType shipType)
    {
        bool success = CurrentSaveGame.PurchaseShip(shipType);
        SaveGame(CurrentSaveGame, currentSlot);
        return success;
    }

    internal void UnlockAbility(PlayerCraftType shipType, int index)
    {
        var ship = CurrentSaveGame.GetShip(shipType);
        var craftData = CurrentSaveGame.GetDataForShip(shipType);
        ship.UnlockAbility(index, craftData);
        SaveGame(CurrentSaveGame, currentSlot);
    }

    /// <summary>
    /// Index 0 means the first ability and any other index means the second; a ship missing from
    /// the save reports false.
    /// </summary>
    internal bool IsAbilityUnlocked(int index, BattleGroupModel.PlayerCraftType type)
    {
        var ship = CurrentSaveGame.GetShip(type);
        if (ship == null)
        {
            return false;
        }

        if (index == 0)
        {
            return ship.Ability1Unlocked;
        }
        else
        {
            return ship.Ability2Unlocked;
        }
    }
        
    internal bool IsMedalUnlocked(BattleGroupModel.MedalType medalType)
    {
        BattleGroupModel.Medal medal = CurrentSaveGame.Medals.Where(x => x.MedalType == medalType).FirstOrDefault();
        if (medal == null)
        {
            return false;
        }
        else
        {
            return medal.Unlocked;
        }
    }

    internal List<BattleGroupModel.Medal> GetUnlockedMedals()
    {
        return CurrentSaveGame.Medals.Where(x => x.Unlocked).ToList();
    }

    /// <summary>
    /// Searches the loaded definitions, not the save, and returns null when no definition matches.
    /// </summary>
    internal BattleGroupModel.MedalData GetMedalData(BattleGroupModel.MedalType medalType)
    {
        return medals.Where(x => x.MedalType == medalType).FirstOrDefault();
    }

    internal bool IsLevelUnlocked(string levelName)
    {
        return CurrentSaveGame.IsLevelUnlocked(levelName);
    }

    internal int GetStarsForPercentage(int percentage, bool complete)
    {
        return CurrentSaveGame.GetStarsForPercentage(percentage, complete);
    }

    internal int GetMaxStars(string levelName)
    {
        return CurrentSaveGame.GetMaxStars(levelName);
    }

    internal int GetHighestPercent(string levelName)
    {
        return CurrentSaveGame.GetHighestPercentage(levelName);
    }

    /// <summary>
    /// Sums each level's highest percentage and divides by 1900 as a float; for example, a sum of
    /// 950 gives 0.5.
    /// </summary>
    internal float GetPercentComplete()
    {
        int completed = 0;
        float target = 1900f;
        foreach(var level in Instance.CurrentSaveGame.Levels)
        {
            completed += level.HighestPercentage;
        }

        return completed / target;
    }

    /// <summary>
    /// Same formula for a given slot, but GetSaveGame also makes that slot current and replaces the
    /// cached save.
    /// </summary>
    private float GetPercentComplete(int slotNumber)
    {
        int completed = 0;
        float target = 1900f;
        foreach(var level in Instance.GetSaveGame(slotNumber).Levels)
        {
            completed += level.HighestPercentage;
        }

        return completed / target;
    }
}

/*
 * Wraps Unity PlayerPrefs in static properties and methods, so game code reads and writes saved
 * values by name instead of by raw key. Booleans are stored as the ints 1 and 0. Strings, ints and
 * floats pass straight through, and every getter supplies a default for a missing key. Some keys
 * are global, such as the resolution and version-check values. Others get a slot number appended,
 * taken from the stored CurrentSlot value or from an explicit argument, so each save slot keeps
 * its own copy. Changing CurrentSlot therefore points every slot-suffixed property at a different
 * set of keys.
 */
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviour, but every member is static, so no instance is needed to use it.
/// </summary>
public class PlayerPrefHelper : MonoBehaviour
{
    /// <summary>
    /// Prefix for each slot's serialized save; the slot number is appended, so slot 2 is stored
    /// under "SaveGame2".
    /// </summary>
    private const string SaveGame_KEY = "SaveGame";
    
    private const string PlayedPrevious_KEY = "PlayedPreviously";
    /// <summary>
    /// Shared by all slots; the LevelName getter falls back to "Level1" when this key has never
    /// been written.
    /// </summary>
    private static string LevelName_KEY = "LevelName";

    // Primary Ship
    private static string ShipNamePrimary_KEY = "ShipNamePrimary";

    // Secondary Ship
    private static string ShipNameSecondary_KEY = "ShipNameSecondary";
    
    /// <summary>
    /// Help-shown flags; their properties append CurrentSlot, so each slot tracks separately
    /// whether its help screens have been shown.
    /// </summary>
    private const string ShipDetailHelp_KEY = "ShipDetailHelp";
    private const string MedalsHelp_KEY = "MedalsHelp";
    private const string EndLevelHelp_KEY = "EndLevelHelp";

    /// <summary>
    /// Ability unlock flags for the primary and secondary ship, read and written with no slot
    /// suffix, so they are shared across slots.
    /// </summary>
    private static string Ability1UnlockedPrimary_KEY = "Ability1UnlockedPrimary";
    private static string Ability1UnlockedSecondary_KEY = "Ability1UnlockedSecondary";
    private static string Ability2UnlockedPrimary_KEY = "Ability2UnlockedPrimary";
    private static string Ability2UnlockedSecondary_KEY = "Ability2UnlockedSecondary";

    /// <summary>
    /// Per-slot keys: the LastShip and LastLevelName properties append CurrentSlot to these before
    /// every read or write.
    /// </summary>
    private static string LastShipNamePrimary_KEY = "LastShipNamePrimary";
    private static string LastShipNameSecondary_KEY = "LastShipNameSecondary";
    private static string LastLevelName_Key = "LastLevelName";
    /// <summary>
    /// Stored per slot through the slotNumber argument of GetSaveGameProgress and
    /// SetSaveGameProgress, not through CurrentSlot.
    /// </summary>
    private const string SaveGameProgress_KEY = "SaveGameProgress";
    private static string ComingFromInGame_Key = "ComingFromInGame";
    private static string DidPlayerWin_Key = "DidPlayerWin";
    private const string MedalUnlocked_Key = "MedalUnlocked";

    /// <summary>
    /// Returns 0 when no width has been stored, so a 0 here means unset rather than a real size.
    /// </summary>
    public static int ResolutionWidth
    {
        get
        {
            return PlayerPrefs.GetInt(ResolutionWidth_Key, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ResolutionWidth_Key, value);
        }
    }

    public static int ResolutionHeight
    {
        get
        {
            return PlayerPrefs.GetInt(ResolutionHeight_Key, 0);
        }
        set
        {
            PlayerPrefs.SetInt(ResolutionHeight_Key, value);
        }
    }

    /// <summary>
    /// Reads true only when the stored int is exactly 1; a missing key or any other stored value
    /// reads as false, and the other bool properties follow the same rule.
    /// </summary>
    public static bool ResolutionFullscreen
    {
        get
        {
            return PlayerPrefs.GetInt(ResolutionFullscreen_Key, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(ResolutionFullscreen_Key, value ? 1 : 0);
        }
    }

    public static bool ResolutionSet
    {
        get
        {
            return PlayerPrefs.GetInt(ResolutionSet_Key, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(ResolutionSet_Key, value ? 1 : 0);
        }
    }

    public static string LevelName
    {
        get
        {
            return PlayerPrefs.GetString(LevelName_KEY, "Level1");
        }
        set
        {
            PlayerPrefs.SetString(LevelName_KEY, value);
        }
    }

    /// <summary>
    /// Passing null as the default makes this return null when no primary ship name has been
    /// stored.
    /// </summary>
    public static string ShipNamePrimary
    {
        get
        {
            return PlayerPrefs.GetString(ShipNamePrimary_KEY, null);
        }
        set
        {
            PlayerPrefs.SetString(ShipNamePrimary_KEY, value);
        }
    }

    public static string ShipNameSecondary
    {
        get
        {
            return PlayerPrefs.GetString(ShipNameSecondary_KEY, null);
        }
        set
        {
            // A null value removes the key instead of storing it, so the getter afterwards returns
            // its null default.
            if (value == null)
            {
                PlayerPrefs.DeleteKey(ShipNameSecondary_KEY);
            }
            else
            {
                PlayerPrefs.SetString(ShipNameSecondary_KEY, value);
            }
        }
    }

    public static bool PrimaryShipAbility1Unlocked
    {
        get
        {
            return PlayerPrefs.GetInt(Ability1UnlockedPrimary_KEY, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(Ability1UnlockedPrimary_KEY, value ? 1 : 0);
        }
    }

    public static bool PrimaryShipAbility2Unlocked
    {
        get
        {
            return PlayerPrefs.GetInt(Ability2UnlockedPrimary_KEY, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(Ability2UnlockedPrimary_KEY, value ? 1 : 0);
        }
    }

    public static bool SecondaryShipAbility1Unlocked
    {
        get
        {
            return PlayerPrefs.GetInt(Ability1UnlockedSecondary_KEY, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(Ability1UnlockedSecondary_KEY, value ? 1 : 0);
        }
    }

    public static bool SecondaryShipAbility2Unlocked
    {
        get
        {
            return PlayerPrefs.GetInt(Ability2UnlockedSecondary_KEY, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(Ability2UnlockedSecondary_KEY, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Returns "Cyclone" for a slot that has never stored a primary ship.
    /// </summary>
    public static string LastShipPrimary
    {
        get
        {
            // The key is rebuilt on each access, so with CurrentSlot 1 this reads
            // "LastShipNamePrimary1".
            return PlayerPrefs.GetString(LastShipNamePrimary_KEY + CurrentSlot.ToString(), "Cyclone");
        }
        set
        {
            PlayerPrefs.SetString(LastShipNamePrimary_KEY + CurrentSlot.ToString(), value);
        }
    }

    public static string LastShipSecondary
    {
        get
        {
            // Same per-slot pattern, with "Armidale" as the default.
            return PlayerPrefs.GetString(LastShipNameSecondary_KEY + CurrentSlot.ToString(), "Armidale");
        }
        set
        {
            PlayerPrefs.SetString(LastShipNameSecondary_KEY + CurrentSlot.ToString(), value);
        }
    }

    /// <summary>
    /// Per slot with default "Level1", unlike LevelName, whose key is shared by all slots.
    /// </summary>
    public static string LastLevelName
    {
        get
        {
            return PlayerPrefs.GetString(LastLevelName_Key + CurrentSlot.ToString(), "Level1");
        }
        set
        {
            PlayerPrefs.SetString(LastLevelName_Key + CurrentSlot.ToString(), value);
        }
    }

    public static string CDKey
    {
        get
        {
            // Global string, null until something has been stored.
            return PlayerPrefs.GetString(CDKey_Key, null);
        }
        set
        {
            PlayerPrefs.SetString(CDKey_Key, value);
        }
    }

    /// <summary>
    /// ComingFromInGame and PlayerWon are global flags with no slot suffix.
    /// </summary>
    public static bool ComingFromInGame
    {
        get
        {
            return PlayerPrefs.GetInt(ComingFromInGame_Key, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(ComingFromInGame_Key, value ? 1 : 0);
        }
    }

    public static bool PlayerWon
    {
        get
        {
            return PlayerPrefs.GetInt(DidPlayerWin_Key, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(DidPlayerWin_Key, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Keyed by CurrentSlot, so each slot has its own flag; slot 0 uses "ShipDetailHelp0".
    /// </summary>
    public static bool ShipDetailHelpShown
    {
        get
        {
            return PlayerPrefs.GetInt(ShipDetailHelp_KEY + CurrentSlot.ToString(), 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(ShipDetailHelp_KEY + CurrentSlot.ToString(), value ? 1 : 0);
        }
    }

    public static bool MedalsHelpShown
    {
        get
        {
            return PlayerPrefs.GetInt(MedalsHelp_KEY + CurrentSlot.ToString(), 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(MedalsHelp_KEY + CurrentSlot.ToString(), value ? 1 : 0);
        }
    }

    public static bool EndLevelShown
    {
        get
        {
            return PlayerPrefs.GetInt(EndLevelHelp_KEY + CurrentSlot.ToString(), 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(EndLevelHelp_KEY + CurrentSlot.ToString(), value ? 1 : 0);
        }
    }

    /// <summary>
    /// SaveGameManager.LevelCompleted sets this to true when a won level unlocks at least one
    /// medal.
    /// </summary>
    public static bool MedalUnlocked
    {
        get
        {
            return PlayerPrefs.GetInt(MedalUnlocked_Key + CurrentSlot.ToString(), 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(MedalUnlocked_Key + CurrentSlot.ToString(), value ? 1 : 0);
        }
    }

    /// <summary>
    /// Returns 0 for a slot with no stored progress; SaveGameManager stores the value as the sum of
    /// highest level percentages divided by 1900.
    /// </summary>
    public static float GetSaveGameProgress(int slotNumber)
    {
        return PlayerPrefs.GetFloat(SaveGameProgress_KEY + slotNumber.ToString(), 0);
    }

    public static void SetSaveGameProgress(int slotNumber, float percent)
    {
        PlayerPrefs.SetFloat(SaveGameProgress_KEY + slotNumber.ToString(), percent);
    }

    /// <summary>
    /// Global keys with no slot suffix, used by the resolution, version-check and CDKey properties.
    /// </summary>
    private const string ResolutionWidth_Key = "ResolutionWidth";
    private const string ResolutionHeight_Key = "ResolutionHeight";
    private const string ResolutionFullscreen_Key = "ResolutionFullScreen";
    private const string ResolutionSet_Key = "ResolutionSet";
    private const string VersionChecked_Key = "VersionChecked";
    private const string VersionCheckNotCalledCount_Key = "VersionCheckNotCalledCount";
    private const string VersionCheckedThisPlay_Key = "VersionCheckedThisPlay";
    private const string CDKey_Key = "CDKey";

    public static int VersionChecked
    {
        get
        {
            return PlayerPrefs.GetInt(VersionChecked_Key, 0);
        }
        set
        {
            PlayerPrefs.SetInt(VersionChecked_Key, value);
        }
    }

    /// <summary>
    /// A plain stored int, so incrementing it takes a read followed by a write through this
    /// property.
    /// </summary>
    public static int VersionCheckNotCalledCount
    {
        get
        {
            return PlayerPrefs.GetInt(VersionCheckNotCalledCount_Key, 0);
        }
        set
        {
            PlayerPrefs.SetInt(VersionCheckNotCalledCount_Key, value);
        }
    }

    public static bool VersionCheckedThisPlay
    {
        get
        {
            return PlayerPrefs.GetInt(VersionCheckedThisPlay_Key, 0) == 1 ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt(VersionCheckedThisPlay_Key, value ? 1 : 0);
        }
    }

    private static string CurrentSlot_Key = "CurrentSlot";

    /// <summary>
    /// Defaults to slot 0. Every slot-suffixed property reads this key again on each access, so
    /// setting it takes effect immediately.
    /// </summary>
    public static int CurrentSlot
    {
        get
        {
            return PlayerPrefs.GetInt(CurrentSlot_Key, 0);
        }
        set
        {
            PlayerPrefs.SetInt(CurrentSlot_Key, value);
        }
    }

    /// <summary>
    /// Removes the slot's last level, both last ships, the ship-detail and medals help flags, and
    /// its progress value; the serialized save string stays until DeleteSaveGame is called.
    /// Concatenating the int builds the same keys as the ToString-based accessors: "LastLevelName"
    /// + 3 is "LastLevelName3".
    /// </summary>
    public static void DeleteSlot(int slotNumber)
    {
        PlayerPrefs.DeleteKey(LastLevelName_Key + slotNumber);
        PlayerPrefs.DeleteKey(LastShipNamePrimary_KEY + slotNumber);
        PlayerPrefs.DeleteKey(LastShipNameSecondary_KEY + slotNumber);
        PlayerPrefs.DeleteKey(ShipDetailHelp_KEY + slotNumber);
        PlayerPrefs.DeleteKey(MedalsHelp_KEY + slotNumber);
        PlayerPrefs.DeleteKey(SaveGameProgress_KEY + slotNumber);
    }

    /// <summary>
    /// Returns null for a slot that was never saved; SaveGameManager treats null or empty as no
    /// save.
    /// </summary>
    public static string GetSaveGameString(int SlotNumber)
    {
        return PlayerPrefs.GetString(SaveGame_KEY + SlotNumber.ToString(), null);
    }

    public static void SetSaveGameString(int slotNumber, string serialized)
    {
        PlayerPrefs.SetString(SaveGame_KEY + slotNumber.ToString(), serialized);
    }

    /// <summary>
    /// Deletes only the serialized save string, leaving the slot's other per-slot keys in place.
    /// </summary>
    public static void DeleteSaveGame(int slotNumber)
    {
        PlayerPrefs.DeleteKey(SaveGame_KEY + slotNumber.ToString());
    }
}

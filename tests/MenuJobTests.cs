/*
 * Plays the main menu through Game. Each test starts the program on its own prefs file, waits past
 * the intro, sends clicks, keys and typed text, then checks scene objects found by name, the
 * camera's MainMenuCamera, PlayerPrefHelper, the printed text and SaveGameManager's save. A
 * profile gets progress either by winning a mission through MissionJobTests.Win or by calling
 * SaveGameManager's non-public LevelCompleted through reflection. Restart rebuilds the session on
 * the same prefs, so a test can check what persists. The update tests answer the game's HTTP
 * request through UpdateServer, a local listener the game uses as its proxy, and wait for it in
 * real time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BattleGroupModel;
using UnityEngine;
using Xunit;

/// <summary>
/// The main-menu jobs, each driven as a user drives it from the start command: clicks, keys and typed text, then
/// what the screen, the prefs and the save show.
/// </summary>
public class MenuJobTests
{
    /// <summary>
    /// Returns what GameObject.Find gives, which is null when no active object has that name.
    /// </summary>
    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    /// <summary>
    /// The named object must exist, or the GetComponent call throws.
    /// </summary>
    static T Get<T>(string name) where T : Component
    {
        return Find(name).GetComponent<T>();
    }

    static bool Shown(string name)
    {
        // False both when the object is absent and when its renderer is off, so it also works for
        // panels created only on demand.
        GameObject go = Find(name);
        return go != null && go.renderer.enabled;
    }

    static bool Shown(string parent, string child)
    {
        // Unlike the one-argument form, this one needs the parent and the child to exist.
        return Find(parent).transform.FindChild(child).renderer.enabled;
    }

    /// <summary>
    /// Whether the panel stands where it is shown (x and y; the panels keep their own depth).
    /// </summary>
    static bool At(string name, string place)
    {
        // Exact float comparison with no tolerance: the panel must sit on the marker's x and y.
        Vector3 a = Find(name).transform.position, b = Find(place).transform.position;
        return a.x == b.x && a.y == b.y;
    }

    static MainMenuCamera MenuCamera
    {
        get { return Camera.main.GetComponent<MainMenuCamera>(); }
    }

    static SaveGame Save
    {
        get { return SaveGameManager.Instance.CurrentSaveGame; }
    }

    /// <summary>
    /// The main menu after the intro, on a profile that has completed the levels as the end screen records them.
    /// </summary>
    static Game Menu(int percent, params string[] levels)
    {
        // 8.5 seconds of game time take the intro to the main menu, as every menu test here waits
        // before its first click; the levels are completed only after that.
        Game game = new Game();
        game.Run("wait 8.5");
        Complete(percent, levels);
        return game;
    }

    static void Complete(int percent, params string[] levels)
    {
        // LevelCompleted is non-public, so it is fetched by reflection. Each level is recorded in
        // the given order with the percentage, the destroyer as primary, no secondary, empty stats
        // and true, so later calls see the earlier ones.
        MethodInfo completed = typeof(SaveGameManager).GetMethod("LevelCompleted", BindingFlags.NonPublic | BindingFlags.Instance);
        foreach (string level in levels)
        {
            completed.Invoke(SaveGameManager.Instance, new object[] { level, percent, PlayerCraftType.Destroyer, PlayerCraftType.NONE, new GameplayStats(), true });
        }
    }

    /// <summary>
    /// Plays the loaded mission to the end screen, then goes back to the menu.
    /// </summary>
    static void Win(Game game)
    {
        MissionJobTests.Win(game);
        // From the end screen, MainMenu and 2 seconds bring the menu back.
        game.Run("click MainMenu", "wait 2");
    }

    [Fact]
    public void Choose_a_profile_starts_level1_on_a_new_one_and_opens_the_map_on_one_past_level1()
    {
        using (Game game = new Game())
        {
            // Slot2 is a new profile, so its click starts loading at once: the camera stands at
            // position 7 with the loading text. Two seconds later InGame runs Level1 with the
            // destroyer alone, and the slot is saved as 1, counting from zero.
            game.Run("wait 8.5", "click Slot2", "wait 1");
            Assert.Equal(7, MenuCamera.CurrentPositionIndex);
            Assert.StartsWith("Loading", Get<TextMesh>("LoadingText").text);
            game.Run("wait 2");
            Assert.Equal("InGame", Application.loadedLevelName);
            Assert.Equal(1, PlayerPrefHelper.CurrentSlot);
            Assert.Equal("Level1", PlayerPrefHelper.LevelName);
            Assert.Equal(PlayerCraftType.Destroyer, GameWorldView.GameWorldStatic.World.GetPrimaryShip().PlayerCraftType);
            Assert.Null(GameWorldView.GameWorldStatic.World.GetSecondaryShip());
            Win(game);
            Assert.Contains("Profile 2 - 5%", game.Run("show"));

            // Restarted on the same prefs, the same slot now holds a won Level1 and opens the map
            // with Level1Patrol selected, while the other profile still shows 0%.
            game.Restart();
            string shown = game.Run("wait 8.5", "click Slot2", "wait 3", "show");
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Equal("Level1Patrol", MenuCamera.CurrentLevel);
            Assert.True(Shown("Level1PatrolSelected"));
            Assert.Contains("Coastal Patrol | A corvette shadows the shipping lanes.", shown);
            Assert.Contains("Profile 1 - 0%", shown);
        }
    }

    [Fact]
    public void Delete_a_profile_takes_two_presses_within_two_seconds()
    {
        using (Game game = new Game())
        {
            game.Run("wait 8.5", "click Slot1", "wait 3");
            Win(game);
            // The first press only shows the prompt, which is gone after 2.1 s, so the next press
            // is a first press again. A second press 1 s later deletes slot 0's save and hides the
            // delete button.
            string shown = game.Run("click Delete1", "show");
            Assert.Contains("Press Again | To Delete", shown);
            Assert.Contains("Profile 1 - 5%", shown);
            game.Run("wait 2.1");
            Assert.False(Shown("PressToDelete1"));
            Assert.Contains("Press Again | To Delete", game.Run("click Delete1", "show"));
            shown = game.Run("wait 1", "click Delete1", "show");
            Assert.Contains("Profile 1 | Deleted", shown);
            Assert.Contains("Profile 1 - 0%", shown);
            Assert.False(SaveGameManager.Instance.DoesSaveExist(0));
            Assert.False(Shown("Delete1"));
        }
    }

    [Fact]
    public void Pick_a_level_selects_reached_demo_levels_and_shows_their_best_stars()
    {
        using (Game game = Menu(95, "Level1"))
        {
            // A worse second run keeps the best stars.
            Complete(65, "Level1");
            game.Run("click Slot1", "wait 1");
            string shown = game.Run("click Level1", "show");
            Assert.Equal("Level1", MenuCamera.CurrentLevel);
            Assert.Contains("First Watch | Enemy fighters probe the coast.", shown);
            Assert.True(Shown("Level1Selected"));
            Assert.False(Shown("Level1PatrolSelected"));
            // Level2 is not reached yet, so clicking it keeps Level1 selected. The best run, 95%,
            // gives 3 stars, shown by StarMaterials[2] and counted in StarCount.
            game.Run("click Level2");
            Assert.Equal("Level1", MenuCamera.CurrentLevel);
            LevelStars stars = Get<LevelStars>("Level1Stars");
            Assert.Same(stars.StarMaterials[2], stars.renderer.sharedMaterial);
            Assert.False(Shown("Level1PatrolStars"));
            Assert.Equal("3", Get<TextMesh>("StarCount").text);

            // 65% is worth 2 stars (StarMaterials[1]), so the count becomes 3 + 4 × 2 = 11.
            Complete(65, "Level1Patrol", "Level2", "Level2Patrol", "Level3");
            game.Run("click Level1Patrol");
            stars = Get<LevelStars>("Level1PatrolStars");
            Assert.Same(stars.StarMaterials[1], stars.renderer.sharedMaterial);
            Assert.Equal("11", Get<TextMesh>("StarCount").text);
            // Level3Patrol is reached, but not in the demo without a valid key.
            Assert.True(Save.IsLevelUnlocked("Level3Patrol"));
            // Map1Next moves to the next map. The click there leaves Level1Patrol selected because
            // the demo does not show Level3Patrol.
            game.Run("click Map1Next", "wait 1", "click Level3Patrol");
            Assert.False(Shown("Level3Patrol"));
            Assert.Equal("Level1Patrol", MenuCamera.CurrentLevel);
        }
    }

    [Fact]
    public void Pick_ships_shows_the_panel_selects_owned_ships_and_refuses_locked_or_disabled_ones()
    {
        using (Game game = Menu(95, "Level1"))
        {
            game.Run("click Slot1", "wait 1", "click Map1Ships", "wait 1");
            // Clicking an owned ship moves the info panel onto its marker with no cost shown. The
            // XP bar's x scale must be 300 × 475 / 1500 = 95.
            string shown = game.Run("click PrimaryDestroyer", "show");
            Assert.True(At("ShipInfo", "ShipInfoPosition"));
            Assert.Contains("Guided missile destroyer | Long-range missiles and a close-in", shown);
            Assert.Equal(300f * 475 / 1500, Find("ShipXPBarForeground").transform.localScale.x, 3);
            Assert.False(Shown("ShipCost"));
            // Clicking an upgrade shows the ability's text, and clicking the panel background
            // takes it away again.
            Assert.Contains("Auto Load | Missiles reload twice as fast", game.Run("click Upgrade1", "show"));
            Assert.DoesNotContain("Auto Load", game.Run("click ShipInfoBackground", "show"));

            // The slot starts with its last primary, the Cyclone, selected.
            Assert.True(Get<ShipSelectButton>("PrimaryCyclone").Selected);
            // ShipOk selects the shown ship in place of the slot's last primary and closes the
            // panel.
            game.Run("click ShipOk");
            Assert.True(Get<ShipSelectButton>("PrimaryDestroyer").Selected);
            Assert.False(Get<ShipSelectButton>("PrimaryCyclone").Selected);
            Assert.False(At("ShipInfo", "ShipInfoPosition"));

            // A locked ship only shows its LockedReason, which is gone after 5.1 s, and opens no
            // panel; a disabled secondary opens none either.
            game.Run("click PrimarySubmarine");
            Assert.True(Shown("PrimarySubmarine", "LockedReason"));
            Assert.False(At("ShipInfo", "ShipInfoPosition"));
            game.Run("wait 5.1");
            Assert.False(Shown("PrimarySubmarine", "LockedReason"));

            game.Run("click SecondaryArmidale");
            Assert.True(Get<ShipSelectButton>("SecondaryArmidale").Disabled);
            Assert.False(At("ShipInfo", "ShipInfoPosition"));
        }
    }

    [Fact]
    public void Buy_a_ship_only_with_enough_stars()
    {
        // Four levels at 35% give 1 star each, so there are 4 stars against a cost of 5. The OK
        // button shows the Back material, and clicking it only closes the panel.
        using (Game game = Menu(35, "Level1", "Level1Patrol", "Level2", "Level2Patrol"))
        {
            game.Run("click Slot1", "wait 1", "click Map1Ships", "wait 1", "click PrimarySubmarine");
            ShipInfoOkButton ok = Get<ShipInfoOkButton>("ShipOk");
            Assert.Same(ok.ButtonMaterials[(int)ShipInfoOkButtonType.Back], ok.renderer.sharedMaterial);
            Assert.Equal("5", Get<TextMesh>("ShipCost").text);
            Assert.Equal("4", Get<TextMesh>("StarCount").text);
            game.Run("click ShipOk");
            Assert.False(At("ShipInfo", "ShipInfoPosition"));
            Assert.False(Save.IsShipPurchased(PlayerCraftType.Submarine));

            // A fifth level makes 5 stars and the button turns to Purchase. Cancel still buys
            // nothing, while OK buys the submarine, spends all 5 stars and selects it.
            Complete(35, "Level3");
            game.Run("click PrimarySubmarine");
            Assert.Same(ok.ButtonMaterials[(int)ShipInfoOkButtonType.Purchase], ok.renderer.sharedMaterial);
            game.Run("click ShipCancel");
            Assert.False(At("ShipInfo", "ShipInfoPosition"));
            Assert.False(Save.IsShipPurchased(PlayerCraftType.Submarine));
            game.Run("click PrimarySubmarine", "click ShipOk", "wait 0.1");
            Assert.True(Save.IsShipPurchased(PlayerCraftType.Submarine));
            Assert.Equal("0", Get<TextMesh>("StarCount").text);
            Assert.True(Get<ShipSelectButton>("PrimarySubmarine").Selected);
        }
    }

    [Fact]
    public void Unlock_an_ability_once_the_ship_has_the_xp_and_keep_it_after_a_restart()
    {
        using (Game game = Menu(95, "Level1", "Level1Patrol"))
        {
            game.Run("click Slot1", "wait 1", "click Map1Ships", "wait 1");
            // With two levels won, the destroyer's button flashes and the Cyclone's does not. The
            // first ability flashes, and ShipOk is absent until an upgrade is clicked.
            Assert.True(Get<ShipSelectButton>("PrimaryDestroyer").flashImage.renderer.enabled);
            Assert.False(Get<ShipSelectButton>("PrimaryCyclone").flashImage.renderer.enabled);
            game.Run("click PrimaryDestroyer");
            Assert.True(Get<ShipUpgradeButton>("Upgrade1").AbilityFlash.renderer.enabled);
            Assert.Null(Find("ShipOk"));
            Assert.Contains("Auto Load | Missiles reload twice as fast for a while.", game.Run("click Upgrade1", "show"));
            // OK on the upgrade unlocks it in the save. After a restart it is still unlocked with
            // its flash and lock off, and the second ability stays locked.
            game.Run("click ShipOk");
            Assert.True(Save.GetShip(PlayerCraftType.Destroyer).Ability1Unlocked);

            game.Restart();
            game.Run("wait 8.5", "click Slot1", "wait 1", "click Map1Ships", "wait 1", "click PrimaryDestroyer");
            Assert.True(Save.GetShip(PlayerCraftType.Destroyer).Ability1Unlocked);
            Assert.False(Save.GetShip(PlayerCraftType.Destroyer).Ability2Unlocked);
            Assert.False(Get<ShipUpgradeButton>("Upgrade1").AbilityFlash.renderer.enabled);
            Assert.False(Get<ShipUpgradeButton>("Upgrade1").AbilityLocked.renderer.enabled);
            Assert.True(Get<ShipUpgradeButton>("Upgrade2").AbilityLocked.renderer.enabled);
        }
    }

    [Fact]
    public void Medals_screen_shows_stats_and_medals_and_its_button_pulses_after_a_new_medal()
    {
        using (Game game = new Game())
        {
            game.Run("wait 8.5", "click Slot1", "wait 3");
            Win(game);
            // After the first win the Medals button is highlighted, and opening the screen turns
            // the highlight off.
            Assert.True(Shown("MedalsHighlight"));
            string shown = game.Run("click Medals", "show");
            Assert.True(At("MedalsPanel", "MedalsPosition"));
            Assert.Contains("Missions Complete: 1 | Ships Used: 1", shown);
            Assert.Contains("5.26", shown);
            Assert.False(Shown("MedalsHighlight"));
            // A medal's own text replaces the stats, and clicking the background brings them back.
            // Closing moves the panel off its marker and the highlight stays off.
            shown = game.Run("click MedalFirstMission", "show");
            Assert.Contains("First Command | Complete a mission.", shown);
            Assert.DoesNotContain("Missions Complete", shown);
            Assert.Contains("Missions Complete: 1", game.Run("click MedalsBackground", "show"));
            game.Run("click CloseMedals", "wait 2");
            Assert.False(At("MedalsPanel", "MedalsPosition"));
            Assert.False(Shown("MedalsHighlight"));
        }
    }

    [Fact]
    public void Start_a_mission_asks_for_a_missing_ship_then_loads_the_level_with_the_chosen_ships()
    {
        using (Game game = Menu(95, "Level1", "Level1Patrol", "Level2", "Level2Patrol"))
        {
            // Looking at a ship one does not buy still makes it the slot's last secondary, so none is selected
            // at the next start.
            game.Run("click Slot1", "wait 1", "click Level2Patrol", "click Map1Ships", "wait 1", "click SecondarySubmarine", "click ShipCancel");
            game.Restart();
            // After the restart no secondary is selected, so Start shows the ship help and moves
            // the camera to position 4 instead of loading.
            game.Run("wait 8.5", "click Slot1", "wait 1", "click Level2Patrol", "click Map1Ships", "wait 1");
            Assert.Null(Find("ShipDetailHelp"));
            game.Run("click StartButton", "wait 3");
            Assert.NotNull(Find("ShipDetailHelp"));
            Assert.Equal(4, MenuCamera.CurrentPositionIndex);

            // With a secondary chosen and the primary's first ability unlocked, Start loads. The
            // hint text is two lines joined by Environment.NewLine, and 2 s later the level runs
            // with both ships and that ability.
            game.Run("click SecondaryArmidale", "click ShipOk", "click PrimaryDestroyer", "click Upgrade1", "click ShipOk");
            game.Run("click StartButton", "wait 2.5");
            Assert.StartsWith("Load", Get<TextMesh>("LoadingText").text);
            Assert.Equal("Click a ship's turret to pick its weapon." + Environment.NewLine + "Helicopters hunt submarines.", Get<TextMesh>("HintText").text);
            game.Run("wait 2");
            Assert.Equal("InGame", Application.loadedLevelName);
            Assert.Equal("Level2Patrol", PlayerPrefHelper.LevelName);
            GameWorld world = GameWorldView.GameWorldStatic.World;
            Assert.Equal(PlayerCraftType.Destroyer, world.GetPrimaryShip().PlayerCraftType);
            Assert.True(world.GetPrimaryShip().Ability1Unlocked);
            Assert.False(world.GetPrimaryShip().Ability2Unlocked);
            Assert.Equal(PlayerCraftType.Armidale, world.GetSecondaryShip().PlayerCraftType);
        }
    }

    [Fact]
    public void Escape_opens_the_quit_menu_cancel_hides_it_and_quit_ends_the_program()
    {
        using (Game game = new Game())
        {
            // Escape opens the prompt, QuitNo hides it with the session still running, and QuitYes
            // ends the session.
            Assert.Contains("Quit the game?", game.Run("wait 8.5", "key Escape", "show"));
            Assert.DoesNotContain("Quit the game?", game.Run("click QuitNo", "show"));
            Assert.False(game.Session.Ended);
            game.Run("key Escape", "click QuitYes");
            Assert.True(game.Session.Ended);
        }
    }

    [Fact]
    public void Resolution_screen_applies_and_saves_the_chosen_mode_and_cancel_changes_nothing()
    {
        using (Game game = new Game())
        {
            string shown = game.Run("wait 8.5", "click Resolution", "show");
            // There is one button per mode in Screen.resolutions. At first only 960 x 640 shows
            // its selected material, and full screen is selected.
            ResolutionButton[] buttons = UnityEngine.Object.FindObjectsOfType(typeof(ResolutionButton)).Cast<ResolutionButton>().ToArray();
            Assert.Equal(Screen.resolutions.Length, buttons.Length);
            Assert.Contains("1280 x 720", shown);
            Assert.Equal(new[] { "960 x 640" }, buttons.Where(b => b.Image.renderer.sharedMaterial == b.SelectedMaterial).Select(b => b.TextMesh.text));
            ResolutionFullScreenButton yes = Get<ResolutionFullScreenButton>("FullScreenYes");
            Assert.Same(yes.SelectedMaterial, yes.renderer.sharedMaterial);

            // The fourth button, 1280 x 720, in the first column of the panel.
            game.Run("click 190 370", "click FullScreenNo", "click ResolutionCancel");
            // Cancel leaves the screen at 960 wide, full screen, with nothing saved. Apply sets
            // 1280 x 720 windowed and marks the resolution as set.
            Assert.Equal(960, Screen.width);
            Assert.True(Screen.fullScreen);
            Assert.False(PlayerPrefHelper.ResolutionSet);
            game.Run("click Resolution", "click 190 370", "click FullScreenNo", "click ResolutionApply");
            Assert.Equal(1280, Screen.width);
            Assert.Equal(720, Screen.height);
            Assert.False(Screen.fullScreen);
            Assert.True(PlayerPrefHelper.ResolutionSet);

            // Opened again: one set of buttons; the desktop's size, 960 x 640 (the second button), in a window.
            game.Run("click Resolution");
            buttons = UnityEngine.Object.FindObjectsOfType(typeof(ResolutionButton)).Cast<ResolutionButton>().ToArray();
            Assert.Equal(Screen.resolutions.Length, buttons.Length);
            // The click point comes from the second button's world position. After Apply the width
            // is 960 and the mode stays windowed.
            game.Run("click " + MissionJobTests.At(buttons[1].transform.position), "click ResolutionApply");
            Assert.Equal(960, Screen.width);
            Assert.False(Screen.fullScreen);
            // 1280 x 720 is applied once more, and after a restart it is back, windowed, within
            // 0.1 s.
            game.Run("click Resolution", "click 190 370", "click ResolutionApply");

            game.Restart();
            game.Run("wait 0.1");
            Assert.Equal(1280, Screen.width);
            Assert.False(Screen.fullScreen);
        }
    }

    [Fact]
    public void Cd_key_screen_turns_down_invalid_and_empty_keys_and_the_demo_lock_stays()
    {
        using (Game game = Menu(95, "Level1"))
        {
            Assert.True(Shown("DemoImage"));
            game.Run("click BuyNow");
            Assert.True(At("CDKeyScreen", "CDKeyPosition"));
            // An invalid key is turned down but still stored in the prefs, and the buy button
            // opens an https address.
            Assert.Contains("Invalid Key", game.Run("type ABCD-EFGH-1234", "key Return", "show"));
            Assert.Equal("ABCD-EFGH-1234", PlayerPrefHelper.CDKey);
            Assert.Contains("OpenURL https://", game.Run("click CDKeyBuyNow"));

            // Closing refreshes the map: the level completed meanwhile shows its stars and the next is selected.
            Assert.False(Shown("Level1Stars"));
            game.Run("click CDKeyClose");
            Assert.False(At("CDKeyScreen", "CDKeyPosition"));
            Assert.True(Shown("Level1Stars"));
            Assert.Equal("Level1Patrol", MenuCamera.CurrentLevel);
            Assert.True(Shown("BuyNow"));

            // Validating again without typing is also turned down: the checker stays invalid and
            // the demo image stays.
            game.Run("click BuyNow", "click CDKeyValidate");
            Assert.Equal("", PlayerPrefHelper.CDKey);
            Assert.Equal("Invalid Key", Get<TextMesh>("KeyValidText").text);
            Assert.False(Get<CDKeyChecker>("CDKeyChecker").IsValid);
            Assert.True(Shown("DemoImage"));
        }
    }

    /// <summary>
    /// A local HTTP server on 127.0.0.1 answering every request with Answer; the game reaches it as its proxy.
    /// </summary>
    class UpdateServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free loopback port, and Proxy reads that port back after
        /// Start.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public string Answer;
        public int Served;

        /// <summary>
        /// The loop runs on a pool thread and serves one connection at a time. It ignores what is
        /// asked and sends the current Answer, so a test can change Answer between checks.
        /// </summary>
        public UpdateServer(string answer)
        {
            Answer = answer;
            listener.Start();
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            NetworkStream stream = client.GetStream();
                            StreamReader reader = new StreamReader(stream);
                            // Reads the request up to the blank line that ends the HTTP headers;
                            // any body is left unread.
                            while (reader.ReadLine() != "")
                            {
                            }
                            // Content-Length is Answer.Length, which equals the byte count because
                            // ASCII encodes one byte per character. Connection: close keeps the
                            // client from reusing the socket.
                            byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + Answer.Length + "\r\nConnection: close\r\n\r\n" + Answer);
                            stream.Write(reply, 0, reply.Length);
                        }
                        // Counted after the connection is closed, so a test that sees the count
                        // change knows the reply was sent.
                        Served++;
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        public string Proxy
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            // Stop makes the blocked AcceptTcpClient throw, and the empty catch turns that into
            // the end of the loop.
            listener.Stop();
        }
    }

    /// <summary>
    /// Starts the program again, lets the menu's update check be answered (in real time too) and says whether
    /// the prompt is up.
    /// </summary>
    static bool Prompted(Game game, UpdateServer server)
    {
        // Starts from the count served so far, so only a request made by this start ends the wait.
        int served = server == null ? 0 : server.Served;
        game.Restart();
        game.Run("wait 9");
        // Polls in real time, at most 250 × 20 ms = 5 s, because the request runs outside the game
        // clock; with no server the loop is skipped. Then 300 ms let the reply arrive, and 0.1 s
        // of game time lets the menu act on it.
        for (int i = 0; i < 250 && server != null && server.Served == served; i++)
        {
            Thread.Sleep(20);
        }
        Thread.Sleep(300);
        game.Run("wait 0.1");
        return Find("UpdateYes") != null;
    }

    [Fact]
    public void Update_prompt_offers_a_newer_build_and_the_same_one_again_after_five_skipped_checks()
    {
        using (UpdateServer server = new UpdateServer("Version:5~~~Update:http://127.0.0.1/update"))
        using (Game game = new Game(proxy: server.Proxy))
        {
            // A newer build prompts. After UpdateNo the next five starts stay quiet and the sixth
            // prompts again, and UpdateYes opens the update address and ends the program.
            Assert.True(Prompted(game, server));
            Assert.Contains("An update is available", game.Run("show"));
            game.Run("click UpdateNo");
            Assert.Null(Find("UpdateYes"));
            for (int i = 0; i < 5; i++)
            {
                Assert.False(Prompted(game, server));
            }
            Assert.True(Prompted(game, server));
            Assert.Contains("OpenURL http://127.0.0.1/update", game.Run("click UpdateYes"));
            Assert.True(game.Session.Ended);
        }
    }

    [Fact]
    public void Update_prompt_stays_away_for_an_old_build_a_malformed_answer_or_no_network()
    {
        using (UpdateServer server = new UpdateServer("Version:1~~~Update:http://127.0.0.1/update"))
        using (Game game = new Game(proxy: server.Proxy))
        {
            // An older build gives no prompt, nor does an answer without the ~~~ separator; a
            // newer version with it does.
            Assert.False(Prompted(game, server));
            server.Answer = "Version:9 Update:http://127.0.0.1/update";
            Assert.False(Prompted(game, server));
            server.Answer = "Version:9~~~Update:http://127.0.0.1/update";
            Assert.True(Prompted(game, server));
        }
        // With no server the game's proxy is a closed local port, so the check gets no answer and
        // no prompt appears.
        using (Game game = new Game())
        {
            Assert.False(Prompted(game, null));
        }
    }

    [Fact]
    public void About_starts_the_credits_moving_and_going_back_stops_them()
    {
        using (Game game = new Game())
        {
            game.Run("wait 8.5");
            // The credits' start height is read before About. After 2 s on the about screen
            // (camera position 5) they have risen more than 50 units, and going back returns them
            // to the start height.
            Transform credits = Find("Credits").transform;
            float start = credits.localPosition.y;
            game.Run("click About", "wait 2");
            Assert.Equal(5, MenuCamera.CurrentPositionIndex);
            Assert.True(credits.localPosition.y > start + 50);
            game.Run("click CreditsBack", "wait 1");
            Assert.Equal(0, MenuCamera.CurrentPositionIndex);
            Assert.Equal(start, credits.localPosition.y);
        }
    }

    [Fact]
    public void Url_buttons_open_their_address_and_a_rating_button_is_the_only_one_selected_in_its_group()
    {
        using (Game game = new Game())
        {
            game.Run("wait 8.5", "click About", "wait 1");
            // Manual opens its address and NoLink opens none. After Rate2 and then Rate3, only
            // Rate3 shows its selected material.
            Assert.Contains("OpenURL http://example.com/manual", game.Run("click Manual"));
            Assert.DoesNotContain("OpenURL", game.Run("click NoLink"));
            game.Run("click Rate2", "click Rate3");
            RatingButton[] rates = new[] { "Rate1", "Rate2", "Rate3" }.Select(Get<RatingButton>).ToArray();
            Assert.Equal(new[] { false, false, true }, rates.Select(r => r.renderer.sharedMaterial == r.SelectedMaterial));
        }
    }
}

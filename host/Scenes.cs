/*
 * Registers four scene builders by name with EngineLoop. Each builder creates its scene in code
 * from a few helpers. Go places a named object at a local position under an optional parent; Quad
 * adds a renderer with a material of its own; Text adds a TextMesh; Button adds a label, a box
 * collider and a script. Prefabs come from passing a built object to EngineLoop.MakePrefab, and
 * Pool also records the prefab and its count in PooledObjects. The main menu lays its screens on a
 * grid of W by H units, and the in-game scene fills several GameWorldView fields by reflection on
 * their names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BattleGroupModel;
using UnityEngine;

/// <summary>
/// The scene builders: what the Unity editor's scene files would hold, made in code. Each builds
/// only the objects, components, children and field values the scene's scripts use, in the order
/// their Start calls need. Art and sound are blank placeholders. Every clickable object has a
/// BoxCollider and a text label "[Name]" with its name, so `show` lists what can be clicked.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Spacing of the menu screens: screen n of a row sits at x = n·W, and rows are H apart in y.
    /// </summary>
    const float W = 1200, H = 1000;

    /// <summary>
    /// This order sets each ship-select column at x = -300 + 200·i: Destroyer -300, Cyclone -100,
    /// Armidale 100, Submarine 300.
    /// </summary>
    static readonly PlayerCraftType[] Ships = { PlayerCraftType.Destroyer, PlayerCraftType.Cyclone, PlayerCraftType.Armidale, PlayerCraftType.Submarine };

    public static void Register()
    {
        EngineLoop.RegisterScene("Intro", Intro);
        EngineLoop.RegisterScene("Splash", Splash);
        EngineLoop.RegisterScene("MainMenu", MainMenu);
        EngineLoop.RegisterScene("InGame", InGame);
    }

    /// <summary>
    /// The parent is set before localPosition, so the coordinates are relative to the parent. With
    /// no parent they are world coordinates.
    /// </summary>
    static GameObject Go(string name, GameObject parent, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static Material Mat(string name)
    {
        // Every call makes a new material, so changing one object's material, such as the movie's
        // mainTexture, never affects another object.
        return new Material("") { name = name };
    }

    static List<Material> Mats(int count, string name)
    {
        // Mats(3, "Stars") gives Stars0, Stars1 and Stars2, in index order.
        return Enumerable.Range(0, count).Select(i => Mat(name + i)).ToList();
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip(name, 1f);
    }

    /// <summary>
    /// An object with a renderer and a blank material of its own.
    /// </summary>
    static GameObject Quad(string name, GameObject parent, float x, float y, float z, bool visible = true)
    {
        GameObject go = Go(name, parent, x, y, z);
        // An invisible quad is still active and still findable by name. It is only hidden from
        // drawing and from the show command.
        Renderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = Mat(name);
        r.enabled = visible;
        return go;
    }

    static TextMesh Text(string name, GameObject parent, float x, float y, float z, string text, bool visible = true)
    {
        // A text's visibility is its Quad's renderer flag, which is what Session.Show checks.
        TextMesh t = Quad(name, parent, x, y, z, visible).AddComponent<TextMesh>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A clickable object: renderer, label and a w x h collider, with the script T.
    /// </summary>
    static T Button<T>(string name, GameObject parent, float x, float y, float z, float w = 120, float h = 60) where T : Component
    {
        // The collider is w by h by 1, centred on the object; the default size is 120 by 60.
        GameObject go = Text(name, parent, x, y, z, "[" + name + "]").gameObject;
        go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
        return go.AddComponent<T>();
    }

    static GameObject Hidden(GameObject go)
    {
        // SetActiveRecursively(false) also deactivates every child, so GameObject.Find cannot
        // reach any of them until something activates them again.
        go.SetActiveRecursively(false);
        return go;
    }

    static Animation Anim(GameObject go, string clip, float length)
    {
        Animation a = go.AddComponent<Animation>();
        // The clip is stored as the default clip and also under its name, so it plays either way.
        a.clip = new AnimationClip { name = clip, length = length };
        a.AddClip(a.clip, clip);
        return a;
    }

    static T Prefab<T>(GameObject root) where T : Component
    {
        // Returns the T component of the prefab that MakePrefab returns. If the root has no T, the
        // result is null.
        return EngineLoop.MakePrefab(root).GetComponent<T>();
    }

    static Camera MainCamera(float z)
    {
        // The tag makes this camera Camera.main, which the click, move and show commands need.
        GameObject go = Go("MainCamera", null, 0, 0, z);
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// Every scene gets a ClickDispatcher. Only the scenes built with saves set, MainMenu and
    /// InGame, get a SaveGameManager.
    /// </summary>
    static void Common(bool saves)
    {
        Go("ClickDispatcher", null, 0, 0, 0).AddComponent<ClickDispatcher>();
        if (saves)
        {
            Go("SaveGameManager", null, 0, 0, 0).AddComponent<SaveGameManager>();
        }
    }

    static void Intro()
    {
        Common(false);
        MainCamera(-500);
        // The movie button covers 960 by 640 around the origin.
        GameObject movie = Button<MoviePlay>("Movie", null, 0, 0, 0, 960, 640).gameObject;
        movie.renderer.sharedMaterial.mainTexture = new MovieTexture { duration = 8 };
        // The loading text starts with its renderer off, one unit nearer the camera than the
        // movie.
        movie.GetComponent<MoviePlay>().LoadingText = Text("LoadingText", null, 0, 0, -1, "Loading...", false).gameObject;
        Go("Resolutions", null, 0, 0, 0).AddComponent<Resolutions>();
    }

    static void Splash()
    {
        // global:: is needed because this class's own Splash method hides the type name here.
        Go("Splash", null, 0, 0, 0).AddComponent<global::Splash>();
    }

    static XPBar Bar(string name, GameObject parent, float x, float y, float z, bool visible = true)
    {
        // Background and foreground follow visible, but the two markings are always drawn. The
        // foreground is scaled to 300 by 20 and sits one unit in front. Each marking's name text
        // is its child, 25 below it, so it moves with the marking.
        XPBar bar = Go(name, parent, x, y, z).AddComponent<XPBar>();
        bar.Background = Quad(name + "Background", bar.gameObject, 0, 0, 0, visible);
        bar.Foreground = Quad(name + "Foreground", bar.gameObject, 0, 0, -1, visible);
        bar.Foreground.transform.localScale = new Vector3(300, 20, 1);
        bar.Marking1 = Quad(name + "Marking1", bar.gameObject, 0, 0, -2);
        bar.Marking2 = Quad(name + "Marking2", bar.gameObject, 0, 0, -2);
        bar.Marking1Name = Text(name + "Marking1Name", bar.Marking1, 0, -25, 0, "");
        bar.Marking2Name = Text(name + "Marking2Name", bar.Marking2, 0, -25, 0, "");
        return bar;
    }

    static GoToPositionButton Nav(string name, float x, float y, int from, int to, MainMenuClip clip)
    {
        // ThisPosition is the screen the button sits on and Position is the screen it leads to.
        // Both are indices into the camera's Positions list built below.
        GoToPositionButton b = Button<GoToPositionButton>(name, null, x, y, 0);
        b.ThisPosition = from;
        b.Position = to;
        b.Clip = clip;
        return b;
    }

    /// <summary>
    /// Screens, by camera position: 0-3 the level maps at x = 1200 n (map 0 is also the profile
    /// screen the menu opens on, and holds the demo's levels and the level description), 4 the
    /// ships, 5 the credits with the URL and rating buttons, 6 map 0 again, 7-10 the loading
    /// screens under the maps. The ship, medal, CD key and resolution panels wait off screen.
    /// </summary>
    static void MainMenu()
    {
        Common(true);
        GameObject cam = MainCamera(-500).gameObject;
        MainMenuAudioHelper audio = Go("MainMenuAudio", null, 0, 0, 0).AddComponent<MainMenuAudioHelper>();
        // Clip i is named after MainMenuClip value i+1, so the list starts with the clip for value
        // 1.
        for (int i = 0; i < 15; i++)
        {
            audio.Clips.Add(Clip("Menu" + (MainMenuClip)(i + 1)));
        }
        // Tracing the formula: i = 0 to 3 gives (i·W, 0); i = 4 gives (0, H); i = 5 gives (W, H);
        // i = 6 gives (0, 0); i = 7 to 10 gives ((i−7)·W, −H). For example, i = 8 is (1200, −1000,
        // −500).
        List<GameObject> positions = Enumerable.Range(0, 11).Select(i => Go("Position" + i, null, i < 4 ? i * W : i > 6 ? (i - 7) * W : i == 5 ? W : 0, i < 4 || i == 6 ? 0 : i < 6 ? H : -H, -500)).ToList();
        // The overlay sits on the lower row at (0, −H). The second description and the loading and
        // hint texts are its children, so their coordinates are relative to it.
        GameObject overlay = Go("OverlayParent", null, 0, -H, 0);
        LevelDescription description1 = Text("LevelDescription1", null, 150, -130, -1, "").gameObject.AddComponent<LevelDescription>();
        LevelDescription description2 = Text("LevelDescription2", overlay, 0, 150, -1, "").gameObject.AddComponent<LevelDescription>();
        TextMesh loadingText = Text("LoadingText", overlay, 0, 0, -1, ""), hintText = Text("HintText", overlay, 0, -100, -1, "");

        // Ship screen, with the ship panel parked above it.
        GameObject panel = Go("ShipInfo", null, 0, 3 * H, -50);
        // The panel waits at y 3H, out of view. Its ShowPosition at (0, H) is the centre of the
        // ship screen.
        ShipInfo info = panel.AddComponent<ShipInfo>();
        info.ShipMaterials = Mats(5, "Ship");
        info.ShipImage = Quad("ShipImage", panel, -280, 140, -1);
        info.ShowPosition = Go("ShipInfoPosition", null, 0, H, 0).transform;
        info.InfoText = Text("ShipInfoText", panel, 60, 150, -1, "");
        info.XPBar = Bar("ShipXPBar", panel, 0, 40, -1);
        info.WeaponFront = Quad("WeaponFront", panel, -300, -40, -1).AddComponent<WeaponImage>();
        info.WeaponBack = Quad("WeaponBack", panel, -220, -40, -1).AddComponent<WeaponImage>();
        info.WeaponFront.WeaponMaterials = Mats(4, "Weapon");
        info.WeaponBack.WeaponMaterials = Mats(4, "Weapon");
        info.CostImage = Quad("CostImage", panel, 200, -40, -1);
        info.ShipCost = Text("ShipCost", panel, 250, -40, -1, "");
        // The help text is not a child of the panel and starts inactive. The start button below is
        // given the same object.
        info.ShipDetailHelp = Hidden(Text("ShipDetailHelp", null, 0, H - 150, -60, "Pick a ship for each side, then press Start").gameObject);
        // The background spans 760 by 460 at the panel's z. The panel's buttons sit at z −2,
        // nearer the camera at −500.
        Button<MainMenuBackground>("ShipInfoBackground", panel, 0, 0, 0, 760, 460).ShipInfo = info;
        info.OKButton = Button<ShipInfoOkButton>("ShipOk", panel, 260, -170, -2);
        info.OKButton.ShipInfo = info;
        info.OKButton.ButtonMaterials = Mats(4, "ShipOk");
        info.CancelButton = Button<ShipInfoCancelButton>("ShipCancel", panel, 100, -170, -2);
        info.CancelButton.ShipInfo = info;
        // The upgrade buttons are made after OKButton because Upgrade copies info.OKButton. Each
        // one is then linked to the other.
        info.LeftUpgrade = Upgrade(info, 0, -100);
        info.RightUpgrade = Upgrade(info, 1, 0);
        info.LeftUpgrade.OtherButton = info.RightUpgrade;
        info.RightUpgrade.OtherButton = info.LeftUpgrade;
        foreach (bool primary in new[] { true, false })
        {
            for (int i = 0; i < Ships.Length; i++)
            {
                // This makes eight buttons named by row and ship, such as PrimaryDestroyer or
                // SecondarySubmarine. The primary row is at y H+150 and the secondary row at H−50.
                ShipSelectButton b = Button<ShipSelectButton>((primary ? "Primary" : "Secondary") + Ships[i], null, -300 + 200 * i, H + (primary ? 150 : -50), 0, 160, 80);
                b.primary = primary;
                b.PlayerCraftType = Ships[i];
                b.ShipInfoScreen = info;
                b.UnselectedMaterial = Mat("Unselected");
                b.ToBuyMaterial = Mat("ToBuy");
                b.SelectedMaterial = Mat("Selected");
                b.ToBuyRedMaterial = Mat("ToBuyRed");
                b.FlashMaterial = Mat("Flash");
                // A "(new)" flash text with its own one-unit Flash clip. The PadlockImage and
                // LockedReason children below get no field here; they are only there by name.
                b.flashImage = Text("Flash", b.gameObject, 0, 25, -2, "(new)").gameObject;
                Anim(b.flashImage, "Flash", 1);
                Text("PadlockImage", b.gameObject, 0, -25, -1, "(locked)");
                Text("LockedReason", b.gameObject, 0, -50, -1, "Not available", false);
            }
        }
        // The 900 by 120 overlay at z −5 covers y from H−110 to H+10, over the whole secondary
        // row. The camera receives it as SecondaryDisabledOverlay.
        GameObject secondaryOverlay = Button<SecondaryShipOverlay>("SecondaryOverlay", null, 0, H - 50, -5, 900, 120).gameObject;
        StartButton start = Button<StartButton>("StartButton", null, 380, H - 250, 0);
        Text("Ready", start.gameObject, 0, -25, -1, "(ready)");
        start.ShipDetailHelp = info.ShipDetailHelp;
        start.loadingText = loadingText;
        start.HintText = hintText;
        // Leads from the ship screen (4) back to screen 0, with GoToNextLevel set.
        Nav("ShipsBack", -380, H - 250, 4, 0, MainMenuClip.ShipExit).GoToNextLevel = true;
        Text("StarCount", null, 380, H + 280, -1, "").gameObject.AddComponent<StarCount>();
        GameObject shipHelp1 = Hidden(Text("ShipHelp1", null, 0, H + 280, -60, "Choose your ship").gameObject);
        GameObject shipHelp2 = Hidden(Text("ShipHelp2", null, 0, H + 280, -60, "Choose a second ship").gameObject);

        // Profile screen (map 0) and the level maps.
        TextMesh[] profiles = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            // Rows are at y 150, 50 and −50. The names count from 1 but SlotNumber counts from 0,
            // so Slot1 has SlotNumber 0. Each profile text is 30 below its slot, and each Delete
            // button is 140 to the right with a hidden PressToDelete text.
            Button<SlotButton>("Slot" + (i + 1), null, -380, 150 - 100 * i, 0).SlotNumber = i;
            profiles[i] = Text("Profile" + (i + 1), null, -380, 120 - 100 * i, -1, "");
            DeleteSlotButton delete = Button<DeleteSlotButton>("Delete" + (i + 1), null, -240, 150 - 100 * i, 0, 100, 60);
            delete.SlotNumber = i;
            delete.PressToDelete = Text("PressToDelete" + (i + 1), delete.gameObject, 0, -30, -1, "", false);
        }
        for (int i = 0; i < 19; i++)
        {
            // Even i gives Level(i/2+1), odd i adds "Patrol", and i = 18 gives Level10. The result
            // is Level1, Level1Patrol up to Level9Patrol, then Level10.
            string level = i == 18 ? "Level10" : "Level" + (i / 2 + 1) + (i % 2 == 1 ? "Patrol" : "");
            // Map i/5, column i%5. For example, i = 7 is map 1, column 2: x = 1200 − 60 + 220 =
            // 1360. The maps hold 5, 5, 5 and 4 levels, and only map 0's five are shown in the
            // demo.
            float x = (i / 5) * W - 60 + 110 * (i % 5);
            LevelSelectButton b = Button<LevelSelectButton>(level, null, x, 120, 0, 100, 80);
            b.LevelName = level;
            b.CameraPosition = i / 5;
            b.showInDemo = i < 5;
            b.SelectedImage = Text(level + "Selected", b.gameObject, 0, -25, -1, "(selected)", false).gameObject;
            // The stars text sits 70 below its button and is not its child.
            LevelStars stars = Text(level + "Stars", null, x, 50, 0, "(stars)").gameObject.AddComponent<LevelStars>();
            stars.LevelName = level;
            stars.StarMaterials = Mats(3, "Stars");
        }
        for (int m = 0; m < 4; m++)
        {
            string map = "Map" + (m + 1);
            // Each map's Ships button leads to screen 4. Maps 0 to 2 get Next and maps 1 to 3 get
            // Back. Only map 1's Next has OnlyShowIfSecondMapUnlocked set. The names count maps
            // from 1.
            Nav(map + "Ships", m * W + 380, -250, m, 4, MainMenuClip.ShipEnter).requiresLevelSet = true;
            if (m < 3)
            {
                Nav(map + "Next", m * W + 250, -250, m, m + 1, MainMenuClip.MapEnter).OnlyShowIfSecondMapUnlocked = m == 1;
            }
            if (m > 0)
            {
                Nav(map + "Back", m * W - 380, -250, m, m - 1, MainMenuClip.MapExit);
            }
        }
        GameObject mapHelp = Hidden(Text("MapHelp", null, 150, 240, -60, "Pick a profile, then a mission").gameObject);
        GameObject buyNowHelp = Hidden(Text("BuyNowHelp", null, 150, 240, -60, "Buy the full game to play on").gameObject);
        // About leads from screen 0 to the credits screen (5) at (W, H), and CreditsBack sits on
        // that screen and returns to 0.
        Nav("About", -380, -250, 0, 5, MainMenuClip.AboutEnter);
        Nav("CreditsBack", W - 380, H - 250, 5, 0, MainMenuClip.GenericExit);
        Text("Credits", null, W, H - 200, -1, "Credits").gameObject.AddComponent<CreditsMovement>();
        // Manual is given a URL; NoLink keeps whatever URL its script starts with.
        Button<GoToURL>("Manual", null, W + 380, H - 250, 0).URL = "http://example.com/manual";
        Button<GoToURL>("NoLink", null, W + 240, H - 250, 0);
        for (int i = 0; i < 3; i++)
        {
            // The three buttons are tagged FunRating with ratings 1 to 3, spaced 140 apart on the
            // credits screen.
            RatingButton rating = Button<RatingButton>("Rate" + (i + 1), null, W + 100 + 140 * i, H + 250, 0);
            rating.gameObject.tag = "FunRating";
            rating.Rating = i + 1;
            rating.NormalMaterial = Mat("Normal");
            rating.SelectedMaterial = Mat("Selected");
        }

        // Medals panel.
        Medals medals = Button<Medals>("MedalsPanel", null, 0, 4 * H, -50, 760, 460);
        // The panel waits at y 4H. ShowPosition is a child of the camera at its local origin, so
        // it moves with the camera.
        GameObject medalsPanel = medals.gameObject;
        medals.ShowPosition = Go("MedalsPosition", cam, 0, 0, 0).transform;
        medals.InfoText = Text("MedalInfo", medalsPanel, -150, 150, -1, "");
        medals.InfoText2 = Text("MedalInfo2", medalsPanel, 150, 150, -1, "");
        medals.PercentComplete = Text("PercentComplete", medalsPanel, 250, -150, -1, "");
        medals.XPBar = Bar("MedalsXPBar", medalsPanel, 0, -150, -1);
        // The 960 by 640 background sits one unit behind the panel's own origin.
        Button<MedalsBackground>("MedalsBackground", medalsPanel, 0, 0, 1, 960, 640).MedalsScreen = medals;
        Button<CloseMedalButton>("CloseMedals", medalsPanel, 320, 190, -2).MedalsScreen = medals;
        int n = 0;
        foreach (MedalType type in Enum.GetValues(typeof(MedalType)))
        {
            // Eight per row. x is read before n++ runs in the y term, so n = 0 is at (−330, −60)
            // and n = 9 is at (−235, −130).
            MedalButton b = Button<MedalButton>("Medal" + type, medalsPanel, -330 + 95 * (n % 8), -60 - 70 * (n++ / 8), -2, 90, 60);
            b.MedalType = type;
            b.MedalsScreen = medals;
            b.MedalSelected = Quad("MedalSelected", b.gameObject, 0, 0, -1, false);
        }
        // The opener is on the profile screen. Its help text is a hidden child of the panel, and
        // its hidden highlight has a one-unit Pulse clip.
        ShowMedalsButton showMedals = Button<ShowMedalsButton>("Medals", null, -240, -250, 0);
        showMedals.MedalsScreen = medals;
        showMedals.MedalsHelp = Hidden(Text("MedalsHelp", medalsPanel, 0, 210, -1, "Medals are won by playing missions").gameObject);
        showMedals.childMouseOver = Text("MedalsHighlight", showMedals.gameObject, 0, 25, -1, "(new medal)", false).gameObject;
        Anim(showMedals.childMouseOver, "Pulse", 1);

        // CD key and demo lock.
        CDKeyChecker checker = Go("CDKeyChecker", null, 0, 0, 0).AddComponent<CDKeyChecker>();
        checker.DemoImage = Text("DemoImage", null, 150, 280, -1, "Demo").gameObject;
        // The panel waits at y 5H. The position it is shown at is a camera child 300 units along
        // the camera's local z.
        GameObject keyPanel = Go("CDKeyScreen", null, 0, 5 * H, 0);
        CDKeyScreen keyScreen = keyPanel.AddComponent<CDKeyScreen>();
        keyScreen.KeyChecker = checker;
        keyScreen.showMapPosition = Go("CDKeyPosition", cam, 0, 0, 300).transform;
        keyScreen.textBoxLocation = Go("CDKeyTextBox", keyPanel, -140, 40, -1).transform;
        keyScreen.KeyValidText = Text("KeyValidText", keyPanel, 0, -50, -1, "");
        Text("CDKeyTitle", keyPanel, 0, 150, -1, "Enter your CD key");
        Button<CatchClick>("CDKeyBackground", keyPanel, 0, 0, 1, 960, 640);
        Button<CDKeyValidateButton>("CDKeyValidate", keyPanel, -200, -150, -2).screen = keyScreen;
        Button<CDKeyClose>("CDKeyClose", keyPanel, 200, -150, -2).screen = keyScreen;
        Button<CDKeyBuyNow>("CDKeyBuyNow", keyPanel, 0, -150, -2);
        BuyNowButton buyNow = Button<BuyNowButton>("BuyNow", null, -100, -250, 0);
        buyNow.cdkeyScreen = keyScreen;
        // The BuyNow object also gets a GameCenterButton, whose BuyNowImage is the button's own
        // object.
        keyScreen.BuyNowButton = buyNow.gameObject.AddComponent<GameCenterButton>();
        keyScreen.BuyNowButton.BuyNowImage = buyNow.gameObject;

        // Resolution screen and its opener.
        GameObject resolutionPanel = Go("ResolutionScreen", null, 0, 6 * H, 0);
        // The resolution panel waits at y 6H and is shown at a camera child, as the CD key panel
        // is.
        ResolutionSelect resolutions = resolutionPanel.AddComponent<ResolutionSelect>();
        resolutions.showPosition = Go("ResolutionPosition", cam, 0, 0, 300).transform;
        // The button template is built as a normal clickable object. Its TextMesh is its own
        // label, and its Image quad sits one unit behind it, before it becomes the prefab.
        ResolutionButton prefab = Button<ResolutionButton>("ResolutionButton", null, 0, 0, 0, 180, 50);
        prefab.TextMesh = prefab.GetComponent<TextMesh>();
        prefab.Image = Quad("Image", prefab.gameObject, 0, 0, 1);
        prefab.NormalMaterial = Mat("Normal");
        prefab.SelectedMaterial = Mat("Selected");
        resolutions.ButtonPrefab = Prefab<ResolutionButton>(prefab.gameObject);
        // Yes and No are children of the panel at x −100 and 50, y −250.
        resolutions.YesButton = FullScreen("FullScreenYes", resolutions, true, -100);
        resolutions.NoButton = FullScreen("FullScreenNo", resolutions, false, 50);
        Button<ResolutionApplyButton>("ResolutionApply", resolutionPanel, 200, -250, -5).ResolutionScreen = resolutions;
        Button<ResolutionCancelButton>("ResolutionCancel", resolutionPanel, 350, -250, -5).ResolutionScreen = resolutions;
        Button<CatchClick>("ResolutionBackground", resolutionPanel, 0, 0, 1, 960, 640);
        Button<ResolutionShowButton>("Resolution", null, 40, -250, 0).ResolutionScreen = resolutions;

        // Popups that follow the camera, and the menu camera itself.
        UpdateAvailableParent update = Go("UpdateAvailable", cam, 0, 0, 350).AddComponent<UpdateAvailableParent>();
        Text("UpdateText", update.gameObject, 0, 60, -1, "An update is available");
        Button<UpdateYesButton>("UpdateYes", update.gameObject, -100, -60, -2).parent = update;
        Button<UpdateNoButton>("UpdateNo", update.gameObject, 100, -60, -2).parent = update;
        // The update popup is hidden only after its children exist, so they are deactivated with
        // it.
        Hidden(update.gameObject);
        UpdateAvailableChecker updateChecker = Go("UpdateChecker", null, 0, 0, 0).AddComponent<UpdateAvailableChecker>();
        updateChecker.UpdateAvailableHelp = update;
        updateChecker.buildNumber = 1;
        // The quit popup, like the update popup, is a camera child 350 units along its z and
        // starts hidden.
        QuitMenu quit = Go("QuitMenu", cam, 0, 0, 350).AddComponent<QuitMenu>();
        Text("QuitText", quit.gameObject, 0, 60, -1, "Quit the game?");
        Button<PauseQuitButton>("QuitYes", quit.gameObject, -100, -60, -2);
        Button<PauseCancelButton>("QuitNo", quit.gameObject, 100, -60, -2).QuitMenu = quit;
        Hidden(quit.gameObject);

        // The camera script is added last, once every object it is given exists. The chained
        // assignment gives the CD key screen the same instance.
        MainMenuCamera menu = keyScreen.mainMenuCamera = cam.AddComponent<MainMenuCamera>();
        menu.Positions = positions;
        // Screen7 to Screen10 have the same x and y as positions 7 to 10, but at z 0.
        menu.ScreenPositions = Enumerable.Range(0, 4).Select(i => Go("Screen" + (i + 7), null, i * W, -H, 0)).ToList();
        menu.OverlayParent = overlay;
        menu.Speed = 2000;
        menu.LevelDescription1 = description1;
        menu.LevelDescription2 = description2;
        menu.MapHelp = mapHelp;
        menu.ShipHelp1 = shipHelp1;
        menu.ShipHelp2 = shipHelp2;
        menu.BuyNowHelp = buyNowHelp;
        menu.SecondaryDisabledOverlay = secondaryOverlay;
        menu.Profile1 = profiles[0];
        menu.Profile2 = profiles[1];
        menu.Profile3 = profiles[2];
        menu.QuitMenu = quit;
    }

    static ShipUpgradeButton Upgrade(ShipInfo info, int index, float x)
    {
        // Upgrade1 or Upgrade2 is a child of the panel at (x, −100, −2), with an 80 by 80
        // collider.
        ShipUpgradeButton b = Button<ShipUpgradeButton>("Upgrade" + (index + 1), info.gameObject, x, -100, -2, 80, 80);
        int abilities = Enum.GetValues(typeof(SpecialAbility)).Length;
        b.UpgradeIndex = index;
        b.InfoText = info.InfoText;
        b.AbilityImage = b.gameObject;
        b.OkButton = info.OKButton;
        b.parentShipInfo = info;
        b.AbilityFlash = Text("AbilityFlash", b.gameObject, 0, 25, -1, "(unlockable)", false).gameObject;
        Anim(b.AbilityFlash, "Flash", 1);
        b.AbilityLocked = Text("AbilityLocked", b.gameObject, 0, -25, -1, "(locked)").gameObject;
        // Each of the three material lists holds one material per SpecialAbility value.
        b.AbilityMaterials = Mats(abilities, "Ability");
        b.AbilityGreyMaterials = Mats(abilities, "AbilityGrey");
        b.AbilitySelectedMaterials = Mats(abilities, "AbilitySelected");
        return b;
    }

    static ResolutionFullScreenButton FullScreen(string name, ResolutionSelect screen, bool yes, float x)
    {
        // These are children of the resolution panel at y −250, z −5.
        ResolutionFullScreenButton b = Button<ResolutionFullScreenButton>(name, screen.gameObject, x, -250, -5);
        b.ResolutionScreen = screen;
        b.Yes = yes;
        b.NormalMaterial = Mat("Normal");
        b.SelectedMaterial = Mat("Selected");
        return b;
    }

    static T Pool<T>(PooledObjects pools, GameObject root, int count) where T : PoolObject
    {
        // ObjectList and Counts are parallel lists: each prefab's count is stored at the same
        // index.
        T prefab = Prefab<T>(root);
        pools.ObjectList.Add(prefab);
        pools.Counts.Add(count);
        return prefab;
    }

    static T View<T>(string name, PoolObject explosion, GameObject finger) where T : PoolObject
    {
        T view = Quad(name, null, 0, 0, 0).AddComponent<T>();
        // Every T used here needs a public field named ExplosionPrefab. Otherwise GetField returns
        // null and SetValue throws.
        view.GetType().GetField("ExplosionPrefab").SetValue(view, explosion);
        if (finger != null)
        {
            // Only views given a finger get a ShowHelpFinger. The "as" casts set the field that
            // matches the view's type and leave the other null.
            ShowHelpFinger help = view.gameObject.AddComponent<ShowHelpFinger>();
            help.FingerHelper = finger;
            help.enemyCraft = view as EnemyCraftView;
            help.enemyMissile = view as EnemyMissileView;
        }
        return Prefab<T>(view.gameObject);
    }

    /// <summary>
    /// A weapon's selection mark: the flash played on selection (its events mark the flash), then
    /// "Selected"; the ability clips are played by name.
    /// </summary>
    static GameObject Selected(string name, GameObject root, float x)
    {
        GameObject go = Quad(name, root, x, 0, -1);
        go.AddComponent<Selection>();
        Animation a = Anim(go, "Selection", 0.5f);
        // With a clip length of 0.5, StartSelection fires at the start and EndSelection at the
        // end.
        a.clip.AddEvent(new AnimationEvent { functionName = "StartSelection" });
        a.clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "EndSelection" });
        // These three clips are added by name only, so the default clip stays "Selection".
        foreach (string clip in new[] { "Selected", "SelectionSelected", "SelectionSelectedLarge" })
        {
            a.AddClip(new AnimationClip { name = clip, length = 1 }, clip);
        }
        return go;
    }

    /// <summary>
    /// A player ship: the children PlayerCraftView finds by name, and the turrets to click, placed
    /// where the ships' weapons sit (ahead and astern).
    /// </summary>
    static PlayerCraftView Ship(string name, bool twoWeapons)
    {
        PlayerCraftView ship = Go(name, null, 0, 0, 0).AddComponent<PlayerCraftView>();
        GameObject root = ship.gameObject, imageParent = Go("ImageParent", root, 0, 0, 0);
        AnimationClip sinking = Anim(imageParent, "sinking", 3).clip;
        // The relay sits on ImageParent, whose parent is the ship root, so each step is sent to
        // the root's scripts.
        imageParent.AddComponent<AnimationEventRelay>();
        string[] steps = { "HideUI", "HideTurrets", "TurnOffParticles", "HideShadows", "HideAttachments", "DoKill" };
        for (int i = 0; i < steps.Length; i++)
        {
            // The events fall at 0, 0.6, 1.2, 1.8, 2.4 and 3.0, so DoKill fires at the end of the
            // 3-unit clip.
            sinking.AddEvent(new AnimationEvent { time = i * 0.6f, functionName = "Relay", stringParameter = steps[i] });
        }
        GameObject image = Quad("Image", imageParent, 0, 0, 0);
        image.AddComponent<SetRenderQueue>();
        // The shadow is at z 5, further from the camera than the image.
        Quad("Shadow", image, 0, 0, 5).AddComponent<SetRenderQueue>();
        Quad("Turret1Image", image, 0, 0, -1);
        foreach (string child in new[] { "DamageSmoke1", "DamageSmoke2", "DamageSmoke3" })
        {
            Go(child, root, 0, 0, -2);
        }
        Text("Electricity", root, 0, 30, -2, "(electricity)");
        // The turret is 45 units ahead at z −30, in front of the hull's parts, and its selection
        // mark uses the same x. The second turret mirrors it at −45.
        Button<Turret>("Turret1", root, 45, 0, -30, 60, 40);
        ship.selected1 = Selected("Selected1", root, 45);
        if (twoWeapons)
        {
            Button<Turret>("Turret2", root, -45, 0, -30, 60, 40);
            Quad("Turret2Image", image, 0, 0, -1);
            ship.selected2 = Selected("Selected2", root, -45);
        }
        // Both sizes are set even on a one-weapon ship, whose selected2 stays unset.
        ship.selected1Size = ship.selected2Size = Vector3.one;
        ship.SelectionMaterials = Mats(7, "Selection");
        return Prefab<PlayerCraftView>(root);
    }

    /// <summary>
    /// GameWorldView is made first so that its Start runs before the other views'; AudioHelper
    /// comes before it because views play sounds as soon as the world spawns them.
    /// </summary>
    static void InGame()
    {
        // This scene saves, so it also gets a SaveGameManager; its camera sits at z −1000.
        Common(true);
        MainCamera(-1000);
        AudioHelper audio = Go("AudioHelper", null, 0, 0, 0).AddComponent<AudioHelper>();
        audio.ciwsLaunchSource = Go("CIWSLaunch", null, 0, 0, 0);
        audio.ciwsLaunchSource.AddComponent<AudioSource>();
        Go("RadioChatter", null, 0, 0, 0).AddComponent<RadioChatter>();
        GameWorldView world = Button<GameWorldView>("Sea", null, 0, 0, 0);
        BoxCollider back = world.GetComponent<BoxCollider>();
        // The sea's collider is 4000 by 4000 at z 50, behind the other objects, which sit at z 0
        // or nearer the camera.
        back.center = new Vector3(0, 0, 50);
        back.size = new Vector3(4000, 4000, 1);
        ConversationManager talk = world.gameObject.AddComponent<ConversationManager>();
        // The window sits at z −580 and is hidden only after its name and text children are added.
        talk.ConversationWindow = Quad("ConversationWindow", null, 0, -200, -580);
        talk.NameText = Text("ConversationName", talk.ConversationWindow, 0, 50, -1, "");
        talk.ConversationText = Text("ConversationText", talk.ConversationWindow, 0, 0, -1, "");
        Hidden(talk.ConversationWindow);

        GameObject inGameAudio = Go("InGameAudio", null, 0, 0, 0);
        InGameAudio clips = inGameAudio.AddComponent<InGameAudio>();
        // Every public field of InGameAudio is filled by reflection. AudioClip fields get a clip
        // named after the field, and every other field gets a one-clip list. Any public field of
        // another type would make SetValue throw.
        foreach (FieldInfo f in typeof(InGameAudio).GetFields())
        {
            f.SetValue(clips, f.FieldType == typeof(AudioClip) ? (object)Clip(f.Name) : new List<AudioClip> { Clip(f.Name) });
        }
        // Registered under "Audio/InGameAudio" so it can be loaded by that path.
        EngineLoop.RegisterResource("Audio/InGameAudio", EngineLoop.MakePrefab(inGameAudio));
        foreach (string name in new[] { "Music", "MusicLoop" })
        {
            GameObject music = Go(name, null, 0, 0, 0);
            AudioSource source = music.AddComponent<AudioSource>();
            source.loop = name == "MusicLoop";
            audio.Music.Add(source);
            Anim(music, "FadeOutMusicLong", 3);
            // The world field with the same name as the object (Music or MusicLoop) is set by
            // reflection. audio.Music gets Music first and then MusicLoop. Each clip list gets
            // Patrol first and then Mission.
            world.GetType().GetField(name).SetValue(world, music);
            List<AudioClip> list = name == "Music" ? world.MusicIntros : world.MusicLoops;
            list.Add(Clip(name + "Patrol"));
            list.Add(Clip(name + "Mission"));
        }
        world.CameraShaker = Go("CameraShaker", null, 0, 0, 0);
        Anim(world.CameraShaker, "Shake", 0.5f);
        // These two emitters start switched off.
        Go("CIWS", null, 0, 0, 0).AddComponent<ParticleEmitter>().emit = false;
        Go("50Cal", null, 0, 0, 0).AddComponent<ParticleEmitter>().emit = false;

        // HUD, score screen and pause menu, in front of everything (the aim lines are at z -300).
        world.HitBorder = Quad("HitBorder", null, 0, 0, -560, false);
        world.HitBorderMaterial = Mat("HitBorder");
        world.WarningBorderMaterial = Mat("WarningBorder");
        world.MissileTargetPointer = Mat("MissilePointer");
        world.GunTargetPointer = Mat("GunPointer");
        world.DefenceGunTargetPointer = Mat("DefenceGunPointer");
        foreach (string name in new[] { "DamageCone", "DamageCone2" })
        {
            // Both cones wait off screen at y 2000, z −300, each with its image offset 0.5 in x.
            DamageCone cone = Go(name, null, 0, 2000, -300).AddComponent<DamageCone>();
            cone.image = Quad(name + "Image", cone.gameObject, 0.5f, 0, 0);
            world.GetType().GetField(name).SetValue(world, cone);
        }
        Text("MissionOverlay", null, -400, 290, -600, "").gameObject.AddComponent<MissionOverlay>();
        world.loading = Quad("Loading", null, 0, 0, -550, false);
        world.loading.tag = "Loading";
        world.EndLevelBackground = Quad("EndLevelBackground", null, 0, 0, -555, false);
        world.LevelCompleteText = Text("LevelCompleteText", null, 0, 180, -600, "", false).gameObject;
        world.EndLevelHelp = Hidden(Text("EndLevelHelp", null, 0, 280, -600, "Replay for more stars, or go back to the menu").gameObject);
        world.XPBar = Bar("XPBar", null, 0, -180, -600, false);
        world.XPBarText = Text("XPBarText", null, 220, -180, -600, "");
        for (int i = 0; i < 3; i++)
        {
            // Three stars at x −60, 0 and 60, at z −600. The empty stars sit one unit behind and
            // the grow images one unit in front. The three lists share indices, and each grow clip
            // ends with a HideStar event.
            Star star = Text("Star" + (i + 1), null, -60 + 60 * i, -250, -600, "*", false).gameObject.AddComponent<Star>();
            star.gameObject.AddComponent<SetRenderQueue>();
            star.FullStar = Mat("FullStar");
            world.Stars.Add(star);
            world.StarsEmpty.Add(Quad("StarEmpty" + (i + 1), null, -60 + 60 * i, -250, -599, false));
            GameObject grow = Quad("StarGrow" + (i + 1), null, -60 + 60 * i, -250, -601, false);
            grow.AddComponent<StarGrow>();
            Anim(grow, "StarGrow", 0.5f).clip.AddEvent(new AnimationEvent { time = 0.5f, functionName = "HideStar" });
            world.StarsGrow.Add(grow);
        }
        Button<PauseButton>("PauseButton", null, 420, 280, -600);
        // Continue uses the same PauseButton script as the visible pause button. Continue, Replay
        // and MainMenu are built visible, then hidden after their setup.
        world.continueButton = Hidden(Button<PauseButton>("Continue", null, 0, 40, -600, 180, 60).gameObject);
        ReplayButton replay = Button<ReplayButton>("Replay", null, 0, -40, -600, 180, 60);
        replay.NormalMaterial = Mat("Replay");
        replay.PressedMaterial = Mat("ReplayPressed");
        world.replayButton = Hidden(replay.gameObject);
        MenuButton menu = Button<MenuButton>("MainMenu", null, 0, -120, -600, 180, 60);
        menu.GameOverMaterial = Mat("GameOver");
        menu.GameOverClickedMaerial = Mat("GameOverClicked");
        menu.GameRunningMaterial = Mat("GameRunning");
        menu.GameRunningClickedMaterial = Mat("GameRunningClicked");
        world.mainMenuButton = Hidden(menu.gameObject);

        // The scrolling map and its islands.
        world.StationaryParent = Go("StationaryParent", null, 0, 0, 0).AddComponent<StationaryParent>();
        world.StationaryCreator = Go("StationaryCreator", null, 0, 0, 0).AddComponent<StationaryCreator>();
        foreach (string name in new[] { "Island1", "Island2" })
        {
            // Two island prefabs. The attachments below are two more prefabs, in the order
            // Harrier, Helicopter.
            world.StationaryCreator.StationaryPrefabs.Add(EngineLoop.MakePrefab(Quad(name, null, 0, 0, 0)));
        }
        foreach (string name in new[] { "Harrier", "Helicopter" })
        {
            world.Attachments.Add(EngineLoop.MakePrefab(Quad(name, null, 0, 0, 0)));
        }
        world.PlayerCraftMaterials = Mats(5, "Craft");
        world.PlayerCraftShadowMaterials = Mats(5, "CraftShadow");
        world.PlayerCraftTurret1Materials = Mats(5, "Turret");
        world.PlayerCraftTurret2Materials = Mats(5, "Turret2");

        // Pooled objects and prefabs.
        PooledObjects pools = Go("Pools", null, 0, 0, 0).AddComponent<PooledObjects>();
        // The same PooledObjects serves both the High and the Medium field.
        world.PooledObjectsHigh = world.PooledObjectsMedium = pools;
        NoAmmo noAmmo = Text("NoAmmo", null, 0, 0, -310, "No ammo", false).gameObject.AddComponent<NoAmmo>();
        // The 1-unit NoAmmo clip ends with a Kill event, and the pool holds 5.
        Anim(noAmmo.gameObject, "NoAmmo", 1).clip.AddEvent(new AnimationEvent { time = 1, functionName = "Kill" });
        world.NoAmmoPrefab = Pool<NoAmmo>(pools, noAmmo.gameObject, 5);
        foreach (string name in new[] { "AimLinePrefab", "AimLineSidePrefab" })
        {
            GameObject line = Go(name, null, 0, 0, 0);
            line.AddComponent<LineRenderer>().sharedMaterial = Mat(name);
            line.AddComponent<AimLine>();
            // The world field named like the object gets its pooled prefab by reflection, 10 lines
            // each.
            world.GetType().GetField(name).SetValue(world, Pool<AimLine>(pools, line, 10));
        }
        GameObject pointer = Text("TargetPointer", null, 0, 0, -300, "(target)").gameObject;
        pointer.AddComponent<TargetPointer>();
        Anim(pointer, "Remove", 0.2f).clip.AddEvent(new AnimationEvent { time = 0.2f, functionName = "Kill" });
        pointer.AddComponent<SetRenderQueue>();
        world.TargetPointerPrefab = Pool<TargetPointer>(pools, pointer, 5);
        // Pool sizes are 10 damage areas and, below, 30 explosions. The views and ships are given
        // the explosion object built here.
        world.DamageAreaPrefab = Pool<DamageArea>(pools, Quad("DamageArea", null, 0, 0, -5).AddComponent<DamageArea>().gameObject, 10);
        SetEmitterVelocity explosion = Go("Explosion", null, 0, 0, -50).AddComponent<SetEmitterVelocity>();
        explosion.ParticleEmitters.Add(explosion.gameObject.AddComponent<ParticleEmitter>());
        explosion.LifeTime = 1;
        Pool<SetEmitterVelocity>(pools, explosion.gameObject, 30);

        GameObject finger = Text("FingerHelper", null, 0, 0, -300, "(finger)").gameObject;
        finger.AddComponent<HelpPointer>();
        EngineLoop.MakePrefab(finger);
        // Only the two enemy views get the finger helper; the player projectile views are built
        // without one.
        world.EnemyCraftPrefab = View<EnemyCraftView>("Enemy", explosion, finger);
        world.EnemyMissilePrefab = View<EnemyMissileView>("EnemyMissile", explosion, finger);
        world.PlayerMissilePrefab = View<PlayerProjectileView>("Missile", explosion, null);
        world.PlayerBulletPrefab = View<PlayerProjectileView>("Shell", explosion, null);
        world.PlayerProjectileAircraftPrefab = View<PlayerProjectileAircraftView>("Jet", explosion, null);
        world.PlayerProjectileHelicopterPrefab = View<PlayerProjectileAircraftView>("Helicopter", explosion, null);

        GameObject smoke = Text("DamageSmoke", null, 0, 0, -2, "(smoke)").gameObject;
        smoke.AddComponent<ParticleEmitter>();
        ShipTutorial tutorial = Go("ShipTutorial", null, 0, 0, -50).AddComponent<ShipTutorial>();
        Text("NormalChild", tutorial.gameObject, 0, 0, 0, "(weapon hint)", false);
        tutorial.NormalMaterials = Mats(5, "ShipTutorial");
        GameObject escort = Go("EscortPointer", null, 0, 0, -2);
        Quad("Pointer", escort, 0, 60, 0, false);
        PlayerExplosions explosions = Go("ShipExplosions", null, 0, 0, -50).AddComponent<PlayerExplosions>();
        explosions.Explosion = EngineLoop.MakePrefab(Quad("ShipExplosion", null, 0, 0, 0));
        // These four shared pieces are made prefabs before the ships and are handed to every ship
        // in the loop below.
        EngineLoop.MakePrefab(smoke);
        EngineLoop.MakePrefab(tutorial.gameObject);
        EngineLoop.MakePrefab(escort);
        EngineLoop.MakePrefab(explosions.gameObject);
        // The small ship and the two two-weapon large ships get two turrets; the one-weapon large
        // ship gets one.
        world.SmallPrefab = Ship("SmallShip", true);
        world.Large1WeaponPrefab = Ship("Large1WeaponShip", false);
        world.Large2WeaponPrefab = Ship("Large2WeaponShip", true);
        world.Large2WeaponSingleSelectionPrefab = Ship("Large2WeaponSingleSelectionShip", true);
        foreach (PlayerCraftView ship in new[] { world.SmallPrefab, world.Large1WeaponPrefab, world.Large2WeaponPrefab, world.Large2WeaponSingleSelectionPrefab })
        {
            ship.DamageSmokePrefab = smoke;
            ship.ShipTutorialPrefab = tutorial;
            ship.EscortPointer = escort;
            ship.PlayerExplosionsPrefab = explosions;
            ship.ExplosionPrefab = explosion;
        }

        // Each tutorial prefab carries a hint text child and two materials of its own.
        SecondaryShipTutorial secondary = Go("SecondaryShipTutorial", null, 0, 0, -50).AddComponent<SecondaryShipTutorial>();
        Text("Hint", secondary.gameObject, 0, 60, 0, "(second ship hint)");
        secondary.SecondaryMaterial = Mat("Secondary");
        secondary.SecondaryShootMaterial = Mat("SecondaryShoot");
        world.SecondaryTutorialPrefab = Prefab<SecondaryShipTutorial>(secondary.gameObject);
        SingleShipTutorial single = Go("SingleShipTutorial", null, 0, 0, -50).AddComponent<SingleShipTutorial>();
        Text("Hint", single.gameObject, 0, 60, 0, "(hint)");
        single.MultipleLaunchesMaterial = Mat("MultipleLaunches");
        single.ReloadMaterial = Mat("Reload");
        world.SingleShipTutorialPrefab = Prefab<SingleShipTutorial>(single.gameObject);
    }
}

/*
 * Runs a BattleGroupModel GameWorld on Unity's fixed-step loop and mirrors its objects, aiming and
 * end-of-level results in the scene. Start builds object pools, creates the world, subscribes view
 * helpers to its add and remove listeners, loads the level resources into it, then selects the
 * primary ship's weapon and starts the music. FixedUpdate advances the model and lets the helpers
 * create or remove views, while Update moves those views and redraws aim lines, cones, the hit
 * flash and tutorials. Pointer handlers OnClick, OnMove and OnUp keep one AimInfo per input id in
 * currentAims and fire on release. A game-over event leads through an optional conversation to a
 * score screen that also saves progress.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Collections;
using BattleGroupModel;
using Vector2 = BattleGroupModel.Vector2;

//This class is meant as a proxy for the World.
//Update(seconds) updates the World
//Update the visual world by querying the WorldObjects.
public partial class GameWorldView : MonoBehaviour
{
	/// <summary>
	/// Length in seconds of the hit-border flash; GetShowDamageAmount divides the time left by it,
	/// so the border's alpha fades from 1 to 0 over this span.
	/// </summary>
	private const float SHOW_DAMAGE_TIME = 1f;

	/// <summary>
	/// The model instance, created in Start; every other member reads it, so nothing here works
	/// before Start has run.
	/// </summary>
	private GameWorld world;

	/// <summary>
	/// GetViewFromType picks one of these four by the craft data's ShipLengthType; SmallPrefab is
	/// also the fallback for any other length type.
	/// </summary>
	public PlayerCraftView SmallPrefab;
	public PlayerCraftView Large1WeaponPrefab;
	public PlayerCraftView Large2WeaponPrefab;
	public PlayerCraftView Large2WeaponSingleSelectionPrefab;
	/// <summary>
	/// Used for every enemy craft, whatever its type.
	/// </summary>
	public EnemyCraftView EnemyCraftPrefab;
	public EnemyMissileView EnemyMissilePrefab;
	/// <summary>
	/// GetViewForWeaponType picks one of these four projectile prefabs from the projectile's weapon
	/// data.
	/// </summary>
	public PlayerProjectileView PlayerMissilePrefab;
	public PlayerProjectileView PlayerBulletPrefab;
	public PlayerProjectileView PlayerProjectileAircraftPrefab;
	public PlayerProjectileView PlayerProjectileHelicopterPrefab;
	public GameObject LevelCompleteText;
	public XPBar XPBar;
	public TextMesh XPBarText;
	public GameObject EndLevelBackground;

	/// <summary>
	/// Pooled marker spawned at the aim point in OnUp when a shot can hit its target.
	/// </summary>
	public PoolObject DamageAreaPrefab;
	/// <summary>
	/// One pooled instance created in Start; UpdateRegularAimLine moves it beside the aim point
	/// each frame and shows it only while the weapon has no rounds.
	/// </summary>
	private GameObject NoAmmo;

	/// <summary>
	/// Full-screen quad sized to the camera view by SetHitBorderSize and shown only while the
	/// damage flash is active.
	/// </summary>
	public GameObject HitBorder;

	/// <summary>
	/// DamageCone belongs to the primary ship's defence gun and DamageCone2 to the secondary
	/// ship's; UpdateAimLine and OnUp choose between them by which ship owns the weapon.
	/// </summary>
	public DamageCone DamageCone;
	public DamageCone DamageCone2;
	public Material HitBorderMaterial;
	public Material WarningBorderMaterial;

	public StationaryParent StationaryParent;
	public Transform StationaryMovementParent;

	//Includes ships, missiles, ect.
	private GameObjectHelper<IPlayerCraft, PlayerCraftView> PlayerCraftHelper =
		new GameObjectHelper<IPlayerCraft, PlayerCraftView>();
	/// <summary>
	/// Each helper keeps one view per model object: Init subscribes it to a model add and remove
	/// listener pair, Update runs each fixed step and UpdatePositions runs each frame.
	/// </summary>
	private GameObjectHelper<IEnemyCraft, EnemyCraftView> EnemyCraftHelper =
		new GameObjectHelper<IEnemyCraft, EnemyCraftView>();
	private GameObjectHelper<IPlayerProjectile, PlayerProjectileView> PlayerProjectileHelper =
		new GameObjectHelper<IPlayerProjectile, PlayerProjectileView>();
	private GameObjectHelper<IEnemyMissile, EnemyMissileView> EnemyMissileHelper =
		new GameObjectHelper<IEnemyMissile, EnemyMissileView>();

	/// <summary>
	/// Recomputed every Update from the current weapon and applied to each target pointer in
	/// UpdateRegularAimLine.
	/// </summary>
	private Vector3 targetPointerScale;
	/// <summary>
	/// Copied from world.Phase each Update, for reading from outside.
	/// </summary>
	public int CurrentPhase = 0;

	/// <summary>
	/// Time at which the hit flash ends; null means no flash is showing.
	/// </summary>
	private float? showDamageEndTime;
	/// <summary>
	/// Chooses the warning border material instead of the hit border material for the current
	/// flash.
	/// </summary>
	private bool nonPlayerShip;
	/// <summary>
	/// Last snapped turret direction worked out by UpdateCIWSAimLine.
	/// </summary>
	private Vector2 currentSnapDirection;
	
	/// <summary>
	/// -1 means no request; any other value is passed to world.DEBUG_SetupCurrentPhase on the next
	/// Update and then reset to -1.
	/// </summary>
	public int SetCurrentPhase = -1;
	private bool firstUpdate = true;

	public Material MissileTargetPointer;
	public Material GunTargetPointer;
	public Material DefenceGunTargetPointer;

	/// <summary>
	/// Each of these lists is indexed by PlayerCraftType value minus one through the matching Get
	/// method near the end of the class.
	/// </summary>
	public List<Material> PlayerCraftMaterials;
	public List<Material> PlayerCraftTurret1Materials;
	public List<Material> PlayerCraftTurret2Materials;
	public List<Material> PlayerCraftDamageMaterials;
	public List<Material> PlayerCraftShadowMaterials;
	public List<Material> Layer1Materials;
	public List<Material> Layer2Materials;
	public List<Material> Layer1ShadowMaterials;
	public List<Material> Layer2ShadowMaterials;
	public List<Material> Layer1DamageMaterials;
	public List<Material> Layer2DamageMaterials;
	public List<Mesh> Layer0Meshes;
	public List<Mesh> Layer1Meshes;
	public List<Mesh> Layer2Meshes;
	public List<GameObject> Attachments;

	/// <summary>
	/// Model world movement turned into a Unity vector once per fixed step; GetPlayerShipVelocity
	/// returns it.
	/// </summary>
	private Vector3 worldMovement;

	/// <summary>
	/// Countdown in seconds until the secondary-ship tutorial shows; the first wait is 15 s and
	/// every later one is reset to 30 s.
	/// </summary>
	private float timeUntilSecondaryTutorial = 15;
	private bool firstSecondaryTutorial = true;
	public GameObject Review;
	public StationaryCreator StationaryCreator;
	public AudioHelper audioHelper;
	public GameObject replayButton;
	public GameObject mainMenuButton;

	public GameObject Level1Button;
	public GameObject Level2Button;
	public GameObject continueButton;

	private float percentPerSecond = .25f;

	/// <summary>
	/// The cone is tinted red while its weapon reloads and white once reloading is complete.
	/// </summary>
	private Color DamageConeRed = new Color(1, 0.5f, 0.5f, 0.4f);
	private Color DamageConeWhite = new Color(1, 1, 1, 0.2f);

	/// <summary>
	/// Grows by each frame's delta in Update and shrinks by each fixed step in FixedUpdate, so it
	/// tracks the time built up since the last fixed step.
	/// </summary>
	public float timeSinceLastFixedUpdate = 0;

	public GameObject loading;
	private RadioChatter radioChatter;

	/// <summary>
	/// Level name read from PlayerPrefHelper in LoadLevelInfo and used to build every level
	/// resource path.
	/// </summary>
	private string level;

	private bool dataReported;

    public string CurrentLevelName
    {
        get { return level; }
    }

    public bool IsPaused
    {
        get { return Paused; }
    }

    public float GameTime
    {
        get { return world.WorldTime; }
    }

	/// <summary>
	/// While true, InternalUpdate skips the model step and OnClick passes clicks to the
	/// conversation manager.
	/// </summary>
	private bool Paused;

	private ConversationManager conversationManager;
	/// <summary>
	/// Toggled by each call to ShowPauseMenu that gets past its early returns.
	/// </summary>
	private bool menuShown;

	/// <summary>
	/// Created in SetupPools; every InstantiateFromPool and DestroyPooled call goes through it.
	/// </summary>
	private SimplePoolManager poolManager;
	
	public PooledObjects PooledObjectsHigh;
	public PooledObjects PooledObjectsMedium;
	/// <summary>
	/// Set to either the high or the medium list by the quality check in SetupPools.
	/// </summary>
	private PooledObjects PooledObjects;
	public GameObject AudioReverb;
	
	public bool DEBUG_UIDisabled;

	/// <summary>
	/// Captured once in Start and reported to SaveGameManager when the level ends.
	/// </summary>
	private PlayerCraftType primaryShipType;

	public SecondaryShipTutorial SecondaryTutorialPrefab;
	
	private SecondaryShipTutorial currentSecondaryTutorial;

	public List<Star> Stars;
	public List<GameObject> StarsEmpty;
	public List<GameObject> StarsGrow;

	public Material StarHighlightedMaterial;
	public Material StarUnhighlightedMaterial;

	public SingleShipTutorial SingleShipTutorialPrefab;
	
	private SingleShipTutorial currentSingleShipTutorial;

	/// <summary>
	/// Seconds the primary ship's first weapon has stayed at five or more rounds; on Level1, 15
	/// such seconds bring up the single-ship tutorial.
	/// </summary>
	private float timeSinceReloadBelow5 = 0;

	public AimLine AimLinePrefab;
	public AimLine AimLineSidePrefab;
	public TargetPointer TargetPointerPrefab;
	public NoAmmo NoAmmoPrefab;
	public GameObject EndLevelHelp;

    public GameObject Music;
    public GameObject MusicLoop; 
    public List<AudioClip> MusicIntros;
    public List<AudioClip> MusicLoops;

	/// <summary>
	/// Saved in Start; ShowPauseMenu swaps the menu and continue buttons between these two spots
	/// depending on whether the game is over.
	/// </summary>
	private Vector3 continueButtonPosition;
	private Vector3 menuButtonPosition;

	public GameObject CameraShaker;

    /// <summary>
    /// Update reads this without a null check, so Start must already have selected a weapon through
    /// SelectPrimaryWeapon.
    /// </summary>
    public IPlayerWeapon currentWeapon { get; private set; }
    /// <summary>
    /// Second weapon that fires along with currentWeapon; only set when a LargeDoubleSelection ship
    /// is selected.
    /// </summary>
    public IPlayerWeapon currentWeapon2 { get; private set; }
    public IWorldObjects WorldObjects { get; private set; }
	/// <summary>
	/// On a multiplayer level, the model step and pointer input are ignored until MPGameStart is
	/// set.
	/// </summary>
	public bool IsMPLevel{get; set;}
	public bool MPGameStart{get; set;}
	public GameWorld World { get { return world; } }
	public List<HelpPointer> HelpPointers { get; set; }
	/// <summary>
	/// While true, GetWeaponToUse keeps the current weapon; OnUp clears it once the current weapon
	/// can hit the aim point.
	/// </summary>
	public bool TurretDirectlyClicked { get; set; }
	public IEnumerable<EnemyCraftView> EnemyCrafts { get { return EnemyCraftHelper.Values; } }
	/// <summary>
	/// Counts the enemy views again on every read.
	/// </summary>
	public int NumEnemies { get { return EnemyCrafts.Count(); } }

    public IEnumerable<PlayerCraftView> PlayerCrafts
    {
        get
        {
            return PlayerCraftHelper.Values;
        }
    }

    /// <summary>
    /// Maps a model enemy to its scene object by trying the craft helper and then the missile
    /// helper; any other enemy kind, or a model with no view, gives null.
    /// </summary>
    public GameObject GetEnemy(IEnemy enemy)
    {
        var enemyCraft = enemy as IEnemyCraft;
        if(enemyCraft != null)
        {
            var enemyView = EnemyCraftHelper.GetViewObject(enemyCraft);
            if(enemyView == null)
                return null;
            return enemyView.gameObject;
        }
        var enemyMissile = enemy as IEnemyMissile;
        if(enemyMissile != null)
        {
            var enemyView = EnemyMissileHelper.GetViewObject(enemyMissile);
            if(enemyView == null)
                return null;
            return enemyView.gameObject;
        }

        return null;
    }

	/// <summary>
	/// Order matters here: pools must exist before InstantiateFromPool, the world before its
	/// listeners are wired, and the helpers must subscribe before LoadLevelInfo calls world.Init so
	/// that spawned crafts get views.
	/// </summary>
	void Start()
	{		
        SetupPools();

		GameWorldStatic = this;

		HelpPointers = new List<HelpPointer>();

        // Medium quality turns off the reverb object and caps the frame rate at 30 instead of 100.
        if (QualityHelper.IsMediumQuality())
        {
            AudioReverb.active = false;
            Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 100;
        }

        // Medium quality steps the model 15 times per second; otherwise it steps about 30 times
        // per second.
        if (QualityHelper.IsMediumQuality())
            Time.fixedDeltaTime = 1.0f/15;
        else
            Time.fixedDeltaTime = 0.033333f;

		world = new GameWorld();

		world.WorldObjects.PlayerCraftAddedListener.Add(PlayerShipAdded);

		world.AddStationaryObjectListener(StationaryObjectAdded);
		world.AddConversationEventListeners(ConversationEvent);
		
		conversationManager = GetComponent<ConversationManager>();

		WorldObjects = world.WorldObjects;

		SetupGameObjectHelpers();
		LoadLevelInfo();

        // Needs poolManager from SetupPools; the instance is kept and moved around rather than
        // spawned again each frame.
        this.NoAmmo = InstantiateFromPool(NoAmmoPrefab).gameObject;
		// Needs the primary ship's view; if none exists yet, the method returns and no weapon is
		// selected.
		SelectPrimaryWeapon();

		world.AddGameOverListener(GameOverEvent);

		audioHelper = FindObjectOfType(typeof(AudioHelper)) as AudioHelper;

		// SetupDamageCone and the primaryShipType line below both dereference GetPrimaryShip()
		// without a check, so the level must have spawned a primary ship by now.
		SetupDamageCone();
		SetHitBorderSize();
		radioChatter = FindObjectOfType(typeof(RadioChatter)) as RadioChatter;

		RadioChatterStatic = radioChatter;
		primaryShipType = GetPrimaryShip().Model.PlayerCraftType;

		World.WorldObjects.AddPlayAudioListener(PlayAudioEvent);

		// Saved before any menu toggle moves the buttons.
		continueButtonPosition = continueButton.transform.position;
		menuButtonPosition = mainMenuButton.transform.position;

        SetupMusic();
	}
    
    /// <summary>
    /// The intro plays at once and the loop is scheduled with a delay in samples equal to the intro
    /// length at 44100 per second, for example a 4 s intro gives 176400, so the loop starts as the
    /// intro ends.
    /// </summary>
    private void SetupMusic()
    {
        var index = GetMusicIndexFromLevel();
        Music.audio.clip = MusicIntros[index];
        MusicLoop.audio.clip = MusicLoops[index];
        Music.audio.Play();
        MusicLoop.audio.Play((ulong)(Music.audio.clip.length * 44100));
    }

    /// <summary>
    /// Level names containing "patrol" in any letter case use index 0 and all others use 1, so both
    /// music lists need at least two entries.
    /// </summary>
    private int GetMusicIndexFromLevel()
    {
        if (CurrentLevelName.ToLower().Contains("patrol"))
            return 0;
        
        return 1;
    }
	/// <summary>
	/// Registers each prefab of the quality-chosen list with the count stored at the same index.
	/// </summary>
	private void SetupPools()
	{
		PooledObjects = QualityHelper.IsMediumQuality() ? PooledObjectsMedium : PooledObjectsHigh;
		poolManager = new SimplePoolManager();
        for (int i = 0; i < PooledObjects.ObjectList.Count; i++)
        {
            var pooledObject = PooledObjects.ObjectList[i];
            var count = PooledObjects.GetCount(i);
            poolManager.AddPool(pooledObject, count);
        }
		
	}

	/// <summary>
	/// An orthographic size is half the view height, so height is twice it and width follows the
	/// screen aspect; for a 1024x768 screen and size 384 the quad becomes 1024 by 768.
	/// </summary>
	private void SetHitBorderSize()
	{
		var height = Camera.main.orthographicSize * 2.0f;
		var width = (float)Screen.width / Screen.height * height;
		HitBorder.transform.localScale = new Vector3(width, height, 1);
	}

	/// <summary>
	/// Reads per-level files under "levels/&lt;level&gt;/", the shared enemyCraft and weapondata
	/// files under "levels/", and one random patrol conversation, then passes them to world.Init.
	/// Any exception, including a bad ship name from UpdatePlayerSpawnsFromShipSelect, is only
	/// logged, and the world is then left without Init.
	/// </summary>
	private void LoadLevelInfo()
	{
		var levelNamePrefix = "levels/";
		this.level = PlayerPrefHelper.LevelName;
		try
		{
			var playerSpawns = Serializer.DeserializeResource<List<PlayerCraftSpawns>>(levelNamePrefix + level + "/playerSpawns").ToList();
			var stationaryObjects = Serializer.DeserializeResource<List<StationaryObjectSpawn>>(levelNamePrefix + level + "/stationaryObjects").ToList();
			var mapMovement = Serializer.DeserializeResource<List<WorldMovement>>(levelNamePrefix + level + "/mapMovement").ToList();
			var conversation = Serializer.DeserializeResource<List<Conversation>>(levelNamePrefix + level + "/conversation").ToList();
			var patrolConversation = Serializer.DeserializeResource<List<Conversation>>(levelNamePrefix + GetRandomPatrolConversation()).ToList();

			var enemyCrafts = Serializer.DeserializeResource<List<EnemyCraftData>>(levelNamePrefix + "enemyCraft").ToList();

            var weapons = Serializer.DeserializeResource<List<PlayerWeaponData>>(levelNamePrefix + "weapondata").ToList();
			var enemySpawns = Serializer.DeserializeResource<EnemySpawns>(levelNamePrefix + level + "/enemySpawns");

			var playerCraftDatas = SaveGameManager.Instance.playerCraftData;

            var gameplayConstants = SaveGameManager.Instance.gameplayConstants;

			var playerSpawnsList = new PlayerCraftSpawnsList(playerSpawns, playerCraftDatas);
			// Ship-select choices are written into the spawns before UpdateCache is called.
			UpdatePlayerSpawnsFromShipSelect(playerSpawnsList);
			playerSpawnsList.UpdateCache();

            // VerticalMovement becomes true as soon as any spawn has a wingman with vertical
            // movement; the loop stops at the first such spawn.
            foreach (var spawn in playerSpawnsList.Spawns)
            {
                var wing = spawn.GetSpawn(PlayerCraftPosition.WingMan);
                if (wing != null && wing.VerticalMovement)
                {
                    VerticalMovement = true;
                    break;
                }
            }
            world.Init(playerSpawnsList, enemySpawns, enemyCrafts, playerCraftDatas, weapons, gameplayConstants, stationaryObjects, mapMovement, conversation, patrolConversation);
		}
		catch (Exception ex)
		{
			Debug.LogError("Error loading: " + ex.Message + Environment.NewLine + ex.StackTrace);
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the result is "Patrols/conversation1"
	/// through "Patrols/conversation6".
	/// </summary>
	private static string GetRandomPatrolConversation()
	{
		var prefix = "Patrols/conversation{0}";
		var randomChoice = UnityEngine.Random.Range(1, 7);
		return String.Format(prefix, randomChoice);
	}

	/// <summary>
	/// Copies the unlocked abilities into the spawn list and, when a ship name is set, puts that
	/// craft type into position 1 or 2 of every spawn; empty names leave the level's own craft
	/// types. Enum.Parse throws on a name that isn't a PlayerCraftType.
	/// </summary>
	private void UpdatePlayerSpawnsFromShipSelect(PlayerCraftSpawnsList playerSpawnList)
	{
		var primaryShip = PlayerPrefHelper.ShipNamePrimary;
		var secondaryShip = PlayerPrefHelper.ShipNameSecondary;

		playerSpawnList.PrimaryShipAbility1Unlocked = PlayerPrefHelper.PrimaryShipAbility1Unlocked;
		playerSpawnList.PrimaryShipAbility2Unlocked = PlayerPrefHelper.PrimaryShipAbility2Unlocked;
		playerSpawnList.SecondaryShipAbility1Unlocked = PlayerPrefHelper.SecondaryShipAbility1Unlocked;
		playerSpawnList.SecondaryShipAbility2Unlocked = PlayerPrefHelper.SecondaryShipAbility2Unlocked;
		if (!String.IsNullOrEmpty(primaryShip))
		{
			var craftType = (PlayerCraftType)Enum.Parse(typeof(PlayerCraftType), primaryShip);
			foreach (var item in playerSpawnList.Spawns)
			{
				item.PlayerPosition1.CraftType = craftType;
			}
		}
		if (!String.IsNullOrEmpty(secondaryShip))
		{
			var craftType = (PlayerCraftType)Enum.Parse(typeof(PlayerCraftType), secondaryShip);
			foreach (var item in playerSpawnList.Spawns)
			{
				item.PlayerPosition2.CraftType = craftType;
			}
		}
	}

	/// <summary>
	/// Enemy crafts and missiles each use a single prefab; the player projectile pool sizes 10, 25,
	/// 2 and 1 line up by index with the missile, bullet, aircraft and helicopter prefabs.
	/// </summary>
	private void SetupGameObjectHelpers()
	{
		PlayerCraftHelper.Init(
			WorldObjects.PlayerCraftAddedListener, 
			WorldObjects.PlayerCraftRemovedListener, 
			GetViewFromType);
		
		EnemyCraftHelper.Init(
			WorldObjects.EnemyAddedListener,
			WorldObjects.EnemyRemovedListener,
			x => EnemyCraftPrefab,
			21,
			new List<EnemyCraftView>() { EnemyCraftPrefab },
			new List<int>() { 21 });
        
		EnemyMissileHelper.Init(
			WorldObjects.EnemyMissileAddedListener,
			WorldObjects.EnemyMissileRemovedListener,
			x => EnemyMissilePrefab,
			20,
			new List<EnemyMissileView>() { EnemyMissilePrefab },
			new List<int>() { 20 });
        
        var playerProjectiles = new List<PlayerProjectileView>
        {
            PlayerMissilePrefab,
            PlayerBulletPrefab,
            PlayerProjectileAircraftPrefab,
            PlayerProjectileHelicopterPrefab
        };

		var numPool = new List<int>()
        {
            10,
            25,
            2,
            1
        };
		PlayerProjectileHelper.Init(
			WorldObjects.PlayerProjectileAddedListener,
			WorldObjects.PlayerProjectileRemovedListener,
			GetViewForWeaponType,
			25,
			playerProjectiles,
			numPool);
	}


	/// <summary>
	/// Only defence guns change a cone; the forced update places each cone even before the player
	/// aims.
	/// </summary>
	private void SetupDamageCone()
	{
		UpdateCIWS(GetPrimaryShip().GetWeapon1(), DamageCone);
		UpdateCIWS(GetPrimaryShip().GetWeapon2(), DamageCone);
		if (GetSecondaryShip() != null)
		{
			UpdateCIWS(GetSecondaryShip().GetWeapon1(), DamageCone2);
			UpdateCIWS(GetSecondaryShip().GetWeapon2(), DamageCone2);
		}
	}

    /// <summary>
    /// Non-defence weapons and missing weapons are skipped.
    /// </summary>
    private void UpdateCIWS(IPlayerWeapon weapon, DamageCone cone)
    {
        if (weapon == null || !weapon.WeaponData.IsDefenceGun())
            return;

        UpdateCIWSAimLine(this.GetSingleAimPosition(), weapon, true, cone);
    }

	private EnemyCraftView GetEnemyPrefab(IEnemyCraft enemy)
	{
		return EnemyCraftPrefab;
	}

	/// <summary>
	/// The first matching check wins, so a weapon that is both missile and gun gets the missile
	/// view; anything unmatched uses the bullet view.
	/// </summary>
	private PlayerProjectileView GetViewForWeaponType(IPlayerProjectile playerProjectile)
	{
		var weaponData = playerProjectile.WeaponData;

		if (weaponData.IsMissile())
			return PlayerMissilePrefab;
		
		if (weaponData.IsGun())
			return PlayerBulletPrefab;
		
		if (weaponData.IsJet())
			return PlayerProjectileAircraftPrefab;
		
		if (weaponData.IsHelicopter())
			return PlayerProjectileHelicopterPrefab;
		
		return PlayerBulletPrefab;
	}


	/// <summary>
	/// Does nothing when no StationaryCreator is assigned; SpawnStationary below follows the same
	/// rule.
	/// </summary>
	private void StationaryObjectAdded(StationaryObjectSpawn spawn, Vector2 offset)
	{
		if (StationaryCreator == null)
			return;
		StationaryCreator.AddStationaryObject(spawn, offset);
	}

	internal void SpawnStationary(string stationaryName, Vector3 position, Quaternion rotation, Vector3 scale)
	{
		if (StationaryCreator == null)
			return;
		StationaryCreator.AddStationaryObject(stationaryName, position, rotation, scale);
	}

	private void ConversationEvent(List<ConversationSection> conversation, bool patrol)
	{
		conversationManager.ConversationEvent(conversation, patrol);
	}

	private void PlayerShipAdded(IPlayerCraft ship)
	{
	}

    /// <summary>
    /// Any length type not listed here falls back to the small prefab.
    /// </summary>
    private PlayerCraftView GetViewFromType(IPlayerCraft playerCraft)
    {
        if (playerCraft.PlayerCraftData.ShipLengthType == ShipLengthType.Small)
            return SmallPrefab;
        
        if (playerCraft.PlayerCraftData.ShipLengthType == ShipLengthType.Large1Weapon)
            return Large1WeaponPrefab;

        if (playerCraft.PlayerCraftData.ShipLengthType == ShipLengthType.Large2Weapon)
            return Large2WeaponPrefab;

		if(playerCraft.PlayerCraftData.ShipLengthType == ShipLengthType.LargeDoubleSelection)
			 return Large2WeaponSingleSelectionPrefab;
        
        return SmallPrefab;
    }


    /// <summary>
    /// Each fixed step advances the model and lets the helpers add or remove views.
    /// </summary>
    void FixedUpdate()
    {
        InternalUpdate(Time.fixedDeltaTime);

        timeSinceLastFixedUpdate -= Time.fixedDeltaTime;
    }

	/// <summary>
	/// Per-frame work: input, pointer scale, view positions, aim lines, hit flash, debug phase
	/// changes and tutorials.
	/// </summary>
	void Update()
    {
        UpdatePCInput();
		
		// The pointer spans the damage diameter, for example radius 40 gives 80, but guns always
		// get a fixed 120.
		float damageRadius = currentWeapon.DamageRadius * 2.0f;
		if (currentWeapon.WeaponData.IsGun())
			damageRadius = 120f;
		targetPointerScale = new Vector3(damageRadius, damageRadius, 1);

        timeSinceLastFixedUpdate += Time.deltaTime;

		UpdatePositions();
		
		UpdateAimLines();
		
		CurrentPhase = world.Phase;
		
		float? amount = GetShowDamageAmount();
		
		// amount is null whenever no flash is running, which hides the border.
		HitBorder.renderer.enabled = amount != null;
		
		if (amount.HasValue)
		{
			// Alpha equals the fraction of flash time left, for example 0.25 s left gives 0.25.
			HitBorder.renderer.sharedMaterial.color = new Color(1, 1, 1, amount.Value);
			HitBorder.renderer.sharedMaterial = nonPlayerShip ? WarningBorderMaterial : HitBorderMaterial;
		}

		if (SetCurrentPhase != -1)
		{
			world.DEBUG_SetupCurrentPhase(SetCurrentPhase);
			SetCurrentPhase = -1;
		}

        UpdateSecondaryTutorial();
        UpdateSingleTutorial();

        firstUpdate = false;
    }

    /// <summary>
    /// On Level1 only: the timer resets whenever the first weapon drops below five rounds, and
    /// after 15 s without that, a tutorial opens with isMultipleLaunch true and the timer starts
    /// again.
    /// </summary>
    private void UpdateSingleTutorial()
    {
        if (IsPaused)
            return;

        if (CurrentLevelName != "Level1")
            return;

        if (currentSingleShipTutorial != null)
            return;
		
		if(GetPrimaryShip() == null || GetPrimaryShip().GetWeapon1() == null)
			return;

        if (GetPrimaryShip().GetWeapon1().NumRounds < 5)
            timeSinceReloadBelow5 = 0;
        else
            timeSinceReloadBelow5 += Time.deltaTime;

        if (timeSinceReloadBelow5 > 15)
        {
            CreateSingleTutorial(true);
            timeSinceReloadBelow5 = 0;
        }
    }

    /// <summary>
    /// Called from OnUp after repeated failed shots; on Level1 it opens the tutorial with
    /// isMultipleLaunch false unless one is already showing.
    /// </summary>
    private void ShowReloadHelp()
    {
        if (CurrentLevelName != "Level1")
            return;

        if (currentSingleShipTutorial != null)
            return;

        CreateSingleTutorial(false);
    }

    /// <summary>
    /// Spawns the tutorial at the primary ship and passes 5.0f to Init.
    /// </summary>
    private void CreateSingleTutorial(bool isMultipleLaunch)
    {
        if (GetPrimaryShip() == null)
            return;

        currentSingleShipTutorial = UnityEngine.Object.Instantiate(SingleShipTutorialPrefab, GetPrimaryShip().transform.position, Quaternion.identity) as SingleShipTutorial;
        currentSingleShipTutorial.Init(GetPrimaryShip(), isMultipleLaunch, 5.0f);
    }

    /// <summary>
    /// Skipped on Level1, Level1Patrol and Level2 and while a tutorial exists; the countdown runs
    /// only otherwise. The first tutorial gets no destroy time, later ones are given 5, and the
    /// countdown restarts at 30 s.
    /// </summary>
    private void UpdateSecondaryTutorial()
    {
        if (GetSecondaryShip() == null)
            return;

        if (CurrentLevelName == "Level1" || CurrentLevelName == "Level1Patrol" || CurrentLevelName == "Level2")
            return;

        if (currentSecondaryTutorial != null)
            return;

        timeUntilSecondaryTutorial -= Time.deltaTime;

        if (timeUntilSecondaryTutorial >= 0)
            return;

        currentSecondaryTutorial = UnityEngine.Object.Instantiate(SecondaryTutorialPrefab, GetSecondaryShip().transform.position, Quaternion.identity) as SecondaryShipTutorial;
        currentSecondaryTutorial.Parent = GetSecondaryShip();
        if (!firstSecondaryTutorial)
            currentSecondaryTutorial.SetDestroyTime(5);
        firstSecondaryTutorial = false;
        ResetSecondaryTutorialTime();
    }

    private void ResetSecondaryTutorialTime()
    {
        this.timeUntilSecondaryTutorial = 30;
    }

    /// <summary>
    /// Lets a tutorial restart the 30 s countdown when it expires.
    /// </summary>
    public void SecondaryTutorialRanOutOfTime()
    {
        this.timeUntilSecondaryTutorial = 30;
    }
    /// <summary>
    /// Any scroll-wheel movement or a Space press switches ships, except while paused.
    /// </summary>
    private void UpdatePCInput()
    {
        if (Input.GetAxis("Mouse ScrollWheel") != 0 || Input.GetKeyDown(KeyCode.Space))
        {
            if (IsPaused)
                return;

            SelectOtherShip();

        }
    }

    /// <summary>
    /// If the selected weapon belongs to the primary ship it switches to the secondary ship,
    /// otherwise back to the primary; without a secondary ship nothing changes.
    /// </summary>
    private void SelectOtherShip()
    {
        var currentShip = SelectedWeapon().Parent;
        var primaryShip = GetPrimaryShip();
        var secondaryShip = GetSecondaryShip();
		
        if(secondaryShip == null)
        	return;
        var shipToSelect = currentShip == primaryShip.Model ? secondaryShip : primaryShip;
        SelectWeaponOfShip(shipToSelect);
    }

	/// <summary>
	/// A LargeDoubleSelection ship with a second weapon selects both weapons as a pair; other ships
	/// select only their first weapon.
	/// </summary>
	private void SelectWeaponOfShip(PlayerCraftView shipToSelect)
	{
        if (shipToSelect.GetWeapon2() != null && shipToSelect.Model.PlayerCraftData.ShipLengthType == ShipLengthType.LargeDoubleSelection)
            WeaponSelected(shipToSelect.GetWeapon1(), shipToSelect.GetWeapon2());
        else
            WeaponSelected(shipToSelect.GetWeapon1());
	}

	/// <summary>
	/// With no aims, both cones only show reload colour. For each aim it draws the main line, the
	/// paired weapon's line, and two side lines at minus and plus TotalDeviation when that spread
	/// is over 3 degrees; otherwise the side lines are hidden.
	/// </summary>
	private void UpdateAimLines()
    {
		if(currentAims == null || currentAims.Count == 0)
		{
			UpdateDamageConeColor(DamageCone);
            UpdateDamageConeColor(DamageCone2);
		}

		foreach (var currentAim in currentAims)
        {
			var aimLine = currentAim.AimLine;
			var aimLine2 = currentAim.AimLine2;
			var aimLineLeft = currentAim.AimLineLeft;
			var aimLineRight = currentAim.AimLineRight;
			var targetPointer = currentAim.TargetPointer;
			var aimPosition = currentAim.Position;
            UpdateAimLine(aimPosition, Time.deltaTime, aimLine == null ? null : aimLine.transform, targetPointer, currentWeapon, 0, false);
			if(currentWeapon2 != null && aimLine2 != null)
                UpdateAimLine(aimPosition, Time.deltaTime, aimLine2.transform, targetPointer, currentWeapon2, 0, true);

			if(aimLine2 != null)
                aimLine2.renderer.enabled = currentWeapon2 != null && !GameWorldStatic.DEBUG_UIDisabled;
			
			if(currentWeapon != null)
            {
				if(currentWeapon.TotalDeviation.HasValue && currentWeapon.TotalDeviation > 3.0f)
                {
                    if (aimLineLeft != null)
                    {
                        aimLineLeft.renderer.enabled = true && !GameWorldStatic.DEBUG_UIDisabled;
                        UpdateAimLine(aimPosition, Time.deltaTime, aimLineLeft.transform, null, currentWeapon, -currentWeapon.TotalDeviation.Value, false);
                    }
                    if (aimLineRight != null)
                    {
                        UpdateAimLine(aimPosition, Time.deltaTime, aimLineRight.transform, null, currentWeapon, currentWeapon.TotalDeviation.Value, false);
                        aimLineRight.renderer.enabled = true && !GameWorldStatic.DEBUG_UIDisabled;
                    }
                    // Skips the hiding below so the side lines stay visible.
                    continue;
                }
			}
			if(aimLineLeft != null)
                aimLineLeft.renderer.enabled = false;
			if(aimLineRight != null)
            	aimLineRight.renderer.enabled = false;
        }
		
		if(GameWorldStatic.DEBUG_UIDisabled)
		{
			DamageCone.image.renderer.enabled = false;
			DamageCone2.image.renderer.enabled = false;
			return;
		}
    }

	public bool GameOver { get { return gameOver; } }

	private bool gameOver = false;
	private bool gameOverRoutineCalled;
	/// <summary>
	/// Runs the end sequence as a coroutine so it can wait.
	/// </summary>
	private void GameOverEvent()
	{
		StartCoroutine(GameOverRoutine());
	}

	/// <summary>
	/// Runs once per game: later calls exit. A 3 s delay is skipped when DEBUG_PlayerWon is set,
	/// and the routine then waits until the game is not paused before marking the game over.
	/// </summary>
	private IEnumerator GameOverRoutine()
	{
		if(gameOverRoutineCalled)
			yield break;
		
		gameOverRoutineCalled = true;
		
		if(!World.DEBUG_PlayerWon)
			yield return new WaitForSeconds(3);
		
		while(IsPaused)
			yield return new WaitForEndOfFrame();

		gameOver = true;
		ShowEndGameConversation();
		
		radioChatter.StopRadioChatter();
	}

	/// <summary>
	/// A loss, or no end conversation, goes straight to the score screen; otherwise the
	/// conversation plays, and UnPause shows the score screen once gameOver is set.
	/// </summary>
	private void ShowEndGameConversation()
	{
		var endGameConversation = world.GetEndGameConversation();
		
		if (endGameConversation == null || world.DidPlayerLose())
        {
            ShowEndLevelScreen();
			return;
        }

		conversationManager.ConversationEvent(endGameConversation, false);
	}

	public static RadioChatter RadioChatterStatic { get; set;}
	public static GameWorldView GameWorldStatic {get;set;}
    public bool VerticalMovement { get; set; } 
	public void HideStar2(GameObject star)
	{
		
	}
	
	/// <summary>
	/// The end-level help shows only once ever, tracked in player prefs. ShowPauseMenu(false) opens
	/// the menu without the loading background, and with gameOver set the continue button stays
	/// hidden.
	/// </summary>
	private void ShowEndLevelScreen()
    {
		if(PlayerPrefHelper.EndLevelShown == false)
		{
			EndLevelHelp.SetActiveRecursively(true);
			PlayerPrefHelper.EndLevelShown = true;
		}
        ShowPauseMenu(false);
        LevelCompleteText.renderer.enabled = true;
        EndLevelBackground.renderer.enabled = true;

        Scores scores = GameWorld.Scores;

        StringBuilder builder = new StringBuilder();

        if (world.DidPlayerLose())
        {
            builder.AppendLine("Flagship Destroyed: Mission Failed");
        }
        else
        {
            builder.AppendLine("Mission Complete");
        }

        float xpPercent = scores.GetPercentage(world.TotalPoints);
        float totalPercent = scores.GetTotalPercent(world.TotalPoints);
        // The rating is truncated to a whole percent, for example 0.876 gives 87; a loss always
        // gives zero stars.
        var percentInInt = (int)(xpPercent * 100);
        int numStars = SaveGameManager.Instance.GetStarsForPercentage(percentInInt, !world.DidPlayerLose());
        if (world.DidPlayerLose())
            numStars = 0;
        StartCoroutine(DoXPBar(xpPercent, totalPercent, numStars));
		StartCoroutine(FadeOutMusic());
        var primaryType = primaryShipType;
        var secondaryType = GetSecondaryShip() == null ? PlayerCraftType.NoSelection : GetSecondaryShip().Model.PlayerCraftType;
        int percent = (int)(xpPercent * 100);
        // Saves the level result and returns the ship XP earned, which is shown below only on a
        // win.
        int xpEarned = SaveGameManager.Instance.LevelCompleted(level, percent, primaryType, secondaryType, GameWorld.GameplayStats, !world.DidPlayerLose());

        builder.AppendFormat("Confirmed Kills: {0}", scores.NumPlanes);
        builder.AppendLine();
        builder.AppendFormat("Damage Sustained: {0}", scores.PlayerCraftDamagedReceived);
        builder.AppendLine();

        if (!world.DidPlayerLose())
        {
            var highestPercent = Mathf.Max(percent, SaveGameManager.Instance.GetHighestPercent(CurrentLevelName));
            builder.AppendFormat("Rating: {0}% (Highest Rating: {1}%)", percent, highestPercent);
            builder.AppendLine();
            builder.AppendFormat("Ship XP: +{0}", xpEarned);
        }

		LevelCompleteText.GetComponent<TextMesh>().text = builder.ToString();
	}

	/// <summary>
	/// Waits 15 s, starts the long fade animation on both music sources, waits for that animation's
	/// length, then switches to score-screen music.
	/// </summary>
	private IEnumerator FadeOutMusic()
	{
		yield return new WaitForSeconds(15);
		var fadeOutLongAnimationName = "FadeOutMusicLong";
		if(Music != null && Music.audio.isPlaying)
			Music.animation.Play(fadeOutLongAnimationName);
		if(MusicLoop != null && MusicLoop.audio.isPlaying)	
			MusicLoop.animation.Play(fadeOutLongAnimationName);
		yield return new WaitForSeconds(Music.animation[fadeOutLongAnimationName].length);
        AudioHelper.PlayScoreScreenMusic();
	}

    /// <summary>
    /// Toggles the menu. It does nothing while a conversation is shown, and once the game is over
    /// an open menu cannot be closed. The buttons are set from the state before the toggle, so they
    /// activate on open.
    /// </summary>
    public void ShowPauseMenu(bool showLoadingBackground)
    {
        if (conversationManager.shown)
            return;

        if (menuShown && gameOver)
            return;

        replayButton.active = !menuShown;
        continueButton.active = !gameOver && !menuShown;
        mainMenuButton.active = !menuShown;

        menuShown = !menuShown;

		if(menuShown)
		{
			if(gameOver)
			{
				mainMenuButton.transform.position  = menuButtonPosition;
				continueButton.transform.position = continueButtonPosition;
			}
			else
			{
				mainMenuButton.transform.position = continueButtonPosition;
				continueButton.transform.position = menuButtonPosition;
			}
		}
		
		// The loading background shows only when asked for on open, and is always hidden on close.
		if(showLoadingBackground || !menuShown)
			loading.renderer.enabled = menuShown;

        if (menuShown)
        {
            Pause();
        }
        else
        {
            UnPause();
        }
    }

    /// <summary>
    /// Returns the fraction of flash time left, from 1 down to 0, and clears the end time once it
    /// has passed so later calls return null at once.
    /// </summary>
    private float? GetShowDamageAmount()
    {
        if (showDamageEndTime == null)
            return null;
		if(Time.time > showDamageEndTime)
		{
			showDamageEndTime = null;
			return null;
		}
        return (showDamageEndTime - Time.time) / SHOW_DAMAGE_TIME;
    }

    /// <summary>
    /// The cone is chosen by which ship owns the weapon. Defence guns update the cone from the
    /// first aim; other weapons recolour the cone by reload state and draw a line. With no line
    /// transform only the defence gun path runs.
    /// </summary>
    private void UpdateAimLine(Vector3 aimPosition, float deltaTime, Transform aimLine, TargetPointer targetPointer, IPlayerWeapon weapon, float angle, bool weapon2)
    {
        var isSecondaryShipWeapon = GetSecondaryShip() != null && weapon.Parent == GetSecondaryShip().Model;
        DamageCone cone = isSecondaryShipWeapon ? DamageCone2 : DamageCone;

        if (aimLine == null)
        {
            if (weapon.WeaponData.IsDefenceGun())
                UpdateCIWSAimLine(this.GetSingleAimPosition(), currentWeapon, false, cone);
            return;
        }

        LineRenderer lineRenderer = aimLine.GetComponent<LineRenderer>();

        if (weapon.WeaponData.IsDefenceGun())
        {
            UpdateCIWSAimLine(this.GetSingleAimPosition(), currentWeapon, false, cone);
        }
        else
        {
            UpdateDamageConeColor(cone);
            UpdateRegularAimLine(aimPosition, lineRenderer, targetPointer, weapon, angle, weapon2);
        }
    }
	
	/// <summary>
	/// White only when the reload fraction is exactly 1; any value in progress gives red.
	/// </summary>
	private void UpdateDamageConeColor(DamageCone cone)
	{
		if(cone.Weapon == null)
			return;
		
		Color colorToUpdate = cone.Weapon.NormalizedReloadTime == 1.0f ? DamageConeWhite : DamageConeRed;
        cone.image.renderer.material.color = colorToUpdate;
	}
    
    /// <summary>
    /// Without an aim and without forceUpdate it returns. Otherwise it moves the cone to the weapon
    /// at z -300 and, unless forced, goes on only when the current weapon can hit the aim point;
    /// then it snaps the direction, turns and scales the cone and makes it white.
    /// </summary>
    private void UpdateCIWSAimLine(Vector3? aimPosition, IPlayerWeapon weapon, bool forceUpdate, DamageCone cone)
    {	
        if(aimPosition == null && !forceUpdate)
            return;
		
        Vector3 position = VectorHelpers.ToVector3Pos(weapon.Position, -300);
		cone.transform.position = position;
		cone.Weapon = weapon;
		
        var direction = aimPosition == null ? weapon.Forward : VectorHelpers.ToVector2Pos(aimPosition.Value);
        if(!forceUpdate && currentWeapon.CanFire(direction) != FireAtPositionResult.CanHitTarget)
            return;
		
		currentSnapDirection = GetTurretDirection(weapon);
		UpdateDamageCone(currentSnapDirection, weapon, cone);
		
        cone.image.renderer.material.color = Color.white;
    }


    /// <summary>
    /// One entry per pressed pointer, keyed by inputID; the first entry's position serves as the
    /// single aim used by turret and cone code.
    /// </summary>
    public List<AimInfo> currentAims = new List<AimInfo>();

    private Vector3? GetSingleAimPosition()
    {
        return this.currentAims.Count > 0 ? (Vector3?) this.currentAims[0].Position : null;
    }
    /// <summary>
    /// With no aim it uses the direction opposite the parent ship's forward; otherwise it uses the
    /// vector from the current weapon to the aim point. Either way the weapon snaps it to a
    /// direction it allows.
    /// </summary>
    public Vector2 GetTurretDirection(IPlayerWeapon weapon)
    {
        Vector2 direction;
        var singleAimPosition = GetSingleAimPosition();
        if (!singleAimPosition.HasValue)
        {
            direction = -weapon.Parent.Forward;
        }
        else
        {
            Vector3 posToMoveTo = new Vector3(singleAimPosition.Value.x, singleAimPosition.Value.y, -300);
            Vector3 startPosition = VectorHelpers.ToVector3Pos(this.currentWeapon.Position, -300);

            var diff = posToMoveTo - startPosition;
            direction = new Vector2(diff.x, diff.y);
        }

        return weapon.GetSnapDirection(direction);
    }

    /// <summary>
    /// Points the cone's right axis along the direction; if that leaves it turned 180 degrees about
    /// y it is flipped a half turn about its right axis. Scale is twice the weapon range, for
    /// example range 150 gives 300.
    /// </summary>
    private void UpdateDamageCone(Vector2 direction, IPlayerWeapon weapon, DamageCone cone)
    {
        cone.transform.right = VectorHelpers.ToVector3Pos(direction);
		if(cone.transform.rotation.eulerAngles.y == 180.0f)
		{
			cone.transform.RotateAround(cone.transform.right, (float)Math.PI);
		}
        cone.transform.localScale = new Vector3(weapon.WeaponData.WeaponRangeAmount * 2.0f, weapon.WeaponData.WeaponRangeAmount * 2.0f, 1);
    }

	/// <summary>
	/// Checks run in the order missile, gun, defence gun, with the gun material as fallback.
	/// </summary>
	private Material GetPointerMaterial()
	{
		if(currentWeapon.WeaponData.IsMissile())
			return MissileTargetPointer;
		if(currentWeapon.WeaponData.IsGun())
			return GunTargetPointer;
		if(currentWeapon.WeaponData.IsDefenceGun())
			return DefenceGunTargetPointer;
		
		return GunTargetPointer;
	}
	
	/// <summary>
	/// Converts degrees to radians and negates them, so a positive angle turns clockwise; for
	/// example (1,0) rotated by 90 gives (0,-1). The z component comes out 0.
	/// </summary>
	public static Vector3 Rotate(Vector3 original, float angle)
    {
        float radAngle = (float)(-angle * (Math.PI / 180));
        return new Vector3((float)(Math.Cos(radAngle) * original.x - Math.Sin(radAngle) * original.y),
                 (float)(Math.Sin(radAngle) * original.x + Math.Cos(radAngle) * original.y));
    }


    /// <summary>
    /// Draws from 10 units out along the aim direction, which is rotated for the side lines. Guns
    /// draw 1000 units along it, other weapons end at the aim point. The texture repeats once per
    /// 32 units, so a 320-unit line tiles 10 times.
    /// </summary>
    private void UpdateRegularAimLine(Vector3 aimPosition, LineRenderer lineRenderer, TargetPointer targetPointer, IPlayerWeapon weapon, float angle, bool weapon2)
    {
       
        Vector3 posToMoveTo = new Vector3(aimPosition.x, aimPosition.y, -300);
        Vector3 startPosition = VectorHelpers.ToVector3Pos(weapon.Position, -300);

        var diff = posToMoveTo - startPosition;
		diff.Normalize();
		
		diff = Rotate(diff, angle);

        Vector3 actualPositionTo = posToMoveTo;
		
		if(weapon.WeaponData.IsGun())
			actualPositionTo = startPosition + diff * 1000f;

        lineRenderer.SetPosition(0, startPosition + diff * 10.0f);
        lineRenderer.SetPosition(1, actualPositionTo);
        lineRenderer.enabled = !DEBUG_UIDisabled;
		
		var newDistance = (actualPositionTo - startPosition).magnitude;
		lineRenderer.renderer.material.mainTextureScale = new UnityEngine.Vector2(newDistance / 32.0f, 1);

		if(targetPointer != null)
		{
	        targetPointer.transform.position = posToMoveTo;
	        targetPointer.transform.right = posToMoveTo - startPosition;
			targetPointer.renderer.enabled = !DEBUG_UIDisabled;
	
	        targetPointer.transform.localScale = targetPointerScale;
			targetPointer.renderer.material = GetPointerMaterial();
			targetPointer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
		}
        Color availableColor = new Color(1.0f, 1.0f, 1.0f, 0.75f);
        Color cannotHitTargetColor = new Color(1.0f, 0.0f, 0.0f, 0.75f);

		Vector2 currentAimPos = VectorHelpers.ToVector2Pos(aimPosition);
	    FireAtPositionResult canFire = weapon.CanFire(currentAimPos);
	    // White at 75% alpha when the weapon can hit the aim point or showingGunAimline is set,
	    // red at 75% otherwise.
	    Color colorToUpdate = canFire == FireAtPositionResult.CanHitTarget || showingGunAimline ? availableColor : cannotHitTargetColor;


        lineRenderer.SetColors(colorToUpdate, colorToUpdate);
        lineRenderer.enabled = !DEBUG_UIDisabled;
        if(targetPointer != null)
            targetPointer.renderer.sharedMaterial.color = colorToUpdate;

		// The no-ammo marker sits 100 units to the side, on the side toward x = 0, unless the
		// aim's y is below half the screen height minus 100, in which case it sits 100 units above
		// instead; for a 768-pixel-high screen that limit is 284.
		int movement = 100;
		int yMove = 100;
		int x = posToMoveTo.x < 0 ? movement : -movement;
		int y = 0;
		
		if(posToMoveTo.y < Screen.height/2 - yMove)
		{
			x = 0;
			y = yMove;
		}
		
		NoAmmo.transform.position = posToMoveTo + Vector3.right * x + Vector3.up * y;
		NoAmmo.renderer.enabled = weapon.NumRounds == 0;
    }

	/// <summary>
	/// Nothing advances while paused or before a multiplayer game starts. The model steps first so
	/// that world movement and helper updates read the new state.
	/// </summary>
	private void InternalUpdate(float deltaTime)
    {
        if (IsMPLevel && !MPGameStart)
            return;

        if (Paused)
            return;

        world.Update(deltaTime);

        UpdateWorldMovement();

        UpdateHelpers();
    }

    /// <summary>
    /// A null model movement means the world is not moving, stored as zero.
    /// </summary>
    private void UpdateWorldMovement()
    {
        var modelWorldMovement = world.WorldObjects.WorldMovement;
        if (modelWorldMovement == null)
            worldMovement = Vector3.zero;
        else
            worldMovement = VectorHelpers.ToVector3Pos(modelWorldMovement);
    }

    /// <summary>
    /// Runs each frame, while UpdateHelpers runs each fixed step.
    /// </summary>
    private void UpdatePositions()
    {
		PlayerCraftHelper.UpdatePositions();
		EnemyCraftHelper.UpdatePositions();
        PlayerProjectileHelper.UpdatePositions();
		EnemyMissileHelper.UpdatePositions();
    }
    
    private void UpdateHelpers()
	{
        PlayerCraftHelper.Update();
			
		EnemyCraftHelper.Update();
        
        PlayerProjectileHelper.Update();
        EnemyMissileHelper.Update();
	}

    /// <summary>
    /// Ignores a second press from an input id that is already aiming. The weapon is chosen before
    /// the menu and pause checks, so it can change even then. A click while paused goes to the
    /// conversation manager and also swallows the matching release.
    /// </summary>
    private void OnClick(OnClickInfo clickInfo)
    {
        foreach(var currentAimCheck in this.currentAims)
        {
            if (currentAimCheck.inputID == clickInfo.inputID)
                return;
        }

        currentWeapon = GetWeaponToUse(currentWeapon, clickInfo.rightClick);
        
        if(menuShown)
        {
            clickInfo.Consumed = true;
            return;
        }
        
        if (IsMPLevel && !MPGameStart)
            return;

        if(Paused)
        {
            conversationManager.Clicked();
            ignoreNextUp = true;
            return;
        }

        // Defence guns get no aim line or pointer; side lines are only pooled when the weapon has
        // a TotalDeviation.
        var aimLine = currentWeapon.WeaponData.IsDefenceGun() ? null : InstantiateFromPool(AimLinePrefab) as AimLine;
		var targetPointer = currentWeapon.WeaponData.IsDefenceGun() ? null : InstantiateFromPool(TargetPointerPrefab) as TargetPointer;
        var aimLine2 = currentWeapon2 == null ? null : InstantiateFromPool(AimLinePrefab) as AimLine;
		
		var extraAimLine = currentWeapon.TotalDeviation != null;
		
		var aimLineLeft = extraAimLine ? InstantiateFromPool(AimLineSidePrefab) as AimLine : null;
		var aimLineRight = extraAimLine ? InstantiateFromPool(AimLineSidePrefab) as AimLine : null;
		
        currentAims.Add(new AimInfo() 
        { 
            Position = clickInfo.position, 
            inputID = clickInfo.inputID,
			AimLine = aimLine, 
			AimLine2 = aimLine2, 
			AimLineLeft = aimLineLeft,
			AimLineRight = aimLineRight,
			TargetPointer = targetPointer
        });
		
		showingGunAimline = false;

        SetPlayerMovingWeapon(true);
    }

    /// <summary>
    /// Tells both selected weapons whether the player is currently aiming.
    /// </summary>
    private void SetPlayerMovingWeapon(bool isMoving)
    {
        if (this.currentWeapon != null)
            this.currentWeapon.SetPlayerMoving(isMoving);
        if (this.currentWeapon2 != null)
            this.currentWeapon2.SetPlayerMoving(isMoving);
    }

    /// <summary>
    /// The aim's x is clamped to plus or minus 480. Moves are ignored while a release is to be
    /// swallowed or before a multiplayer game starts, and only update the aim with the same input
    /// id.
    /// </summary>
    private void OnMove(OnMoveInfo onMove)
    {
        var aimPosition = onMove.position;
        var wingSpanX = 480.0f;
        aimPosition.x = Mathf.Clamp(aimPosition.x, -wingSpanX, wingSpanX);

        if(ignoreNextUp)
            return;

        if (IsMPLevel && !MPGameStart)
            return;

        var aimInfo = this.GetAimInfo(onMove.inputID);
        if(aimInfo != null)
            aimInfo.Position = aimPosition;
	}

    /// <summary>
    /// From the first weapon, a right click moves to the ship's second weapon only if one exists
    /// and no pair is selected; from any other weapon, a left click returns to the first weapon.
    /// TurretDirectlyClicked keeps the current one.
    /// </summary>
    private IPlayerWeapon GetWeaponToUse(IPlayerWeapon current, bool rightClick)
    {
		if(TurretDirectlyClicked)
			return current;
			
        if (current.Parent.Weapon1 == current)
        {
            if(rightClick && currentWeapon2 == null && current.Parent.Weapon2 != null)
                return current.Parent.Weapon2;
        }
        else
        {
            if(!rightClick)
                return current.Parent.Weapon1;
        }

        return current;
    }

    /// <summary>
    /// Linear search; returns null when no aim has that input id.
    /// </summary>
    private AimInfo GetAimInfo(int inputID)
    {
        foreach(var currentAimPos in currentAims)
        {
            if (currentAimPos.inputID != inputID)
                continue;

            return currentAimPos;
        }
        return null;
    }
	
	bool ignoreNextUp;
    
    /// <summary>
    /// Fires on release at the aim with the same input id, and with the paired weapon too. Then it
    /// removes and finishes that aim, stops aiming, and returns selection to the primary weapon.
    /// </summary>
    private void OnUp(OnUpInfo upInfo)
    {
        if(ignoreNextUp)
        {
            ignoreNextUp = false;
            return;
        }
        
        if (IsMPLevel && !MPGameStart)
            return;

		if(!GetSingleAimPosition().HasValue)
			return;
			
		var aimInfo = this.GetAimInfo(upInfo.inputID);
		if(aimInfo == null)
			return;
		Vector2 aimPosition = VectorHelpers.ToVector2Pos(aimInfo.Position);

		var weaponToUse = this.GetWeaponToUse(currentWeapon, upInfo.rightClick);

		if(currentWeapon.CanFire(aimPosition) == FireAtPositionResult.CanHitTarget)
			TurretDirectlyClicked = false;

        var result = weaponToUse.FireAtPosition(aimPosition);

        if (currentWeapon2 != null)
            currentWeapon2.FireAtPosition(aimPosition);
        
        // Each CannotHitTarget result plays the no-ammo sound; from the third in a row on, it also
        // plays a voice line and asks for reload help. Any other result resets the count.
        if (result == FireAtPositionResult.CannotHitTarget)
        {
            audioHelper.PlayNoAmmo(this.transform.position);
            this.noAmmosInARow ++;
            if(this.noAmmosInARow >= 3)
            {
                audioHelper.PlayNoAmmunitionVO();
                this.ShowReloadHelp();
            }
        }
        else
        {
            this.noAmmosInARow = 0;
        }
        
        if (result == FireAtPositionResult.CanHitTarget || result == FireAtPositionResult.CannotHitTarget)
        {
            WeaponFired(currentWeapon);

            if (result == FireAtPositionResult.CanHitTarget && !DEBUG_UIDisabled)
            {
				var damageArea = InstantiateFromPool(DamageAreaPrefab, aimInfo.Position, Quaternion.identity);
				if(damageArea != null)
					damageArea.GetComponent<DamageArea>().Init(weaponToUse.DamageRadius * 2, result);
            }
        }
		
        // Turns the cone to the defence gun's own forward direction unless the shot was refused as
        // slow or already fired.
        if(weaponToUse.WeaponData.IsDefenceGun() && result != FireAtPositionResult.IsSlowOrAlreadyFired)
        {
            var direction = weaponToUse.Forward;
            direction.Normalize();
			var isSecondaryShipWeapon = GetSecondaryShip() != null && weaponToUse.Parent == GetSecondaryShip().Model;
			DamageCone cone = isSecondaryShipWeapon ? DamageCone2 : DamageCone;

            UpdateDamageCone(direction, weaponToUse, cone);      
        }
        aimInfo.Finished();
        this.currentAims.Remove(aimInfo);
        
        SetPlayerMovingWeapon(false);

        UpdateSelectedWeapon(result);
    }

	/// <summary>
	/// Firing anything other than the primary ship's first weapon resets the secondary-tutorial
	/// countdown and removes a tutorial that is showing.
	/// </summary>
	private void WeaponFired(IPlayerWeapon currentWeapon)
	{
		if(GetPrimaryShip() == null)
			return;
		if(currentWeapon == GetPrimaryShip().GetWeapon1())
			return;
		ResetSecondaryTutorialTime();
		if(currentSecondaryTutorial == null)
			return;
		Destroy(currentSecondaryTutorial.gameObject);
	}

    /// <summary>
    /// Offsets 75 units by device orientation; any orientation not listed gets the upward offset.
    /// </summary>
    private Vector3 GetOffsetFromOrientation()
    {
        int moveAmount = 75;
        switch(Input.deviceOrientation)
        {
            case DeviceOrientation.LandscapeLeft:
                return new Vector3(0, -moveAmount, 0);
            case DeviceOrientation.Portrait:
                return new Vector3(moveAmount, 0, 0);
            case DeviceOrientation.PortraitUpsideDown:
                return new Vector3(-moveAmount, 0, 0);
            default:
                return new Vector3(0, moveAmount, 0);
        }
    }

	/// <summary>
	/// The fire result is not used; any selection other than the primary weapon is replaced by it.
	/// </summary>
	private void UpdateSelectedWeapon(FireAtPositionResult result)
    {
		if(currentWeapon == GetPrimaryWeapon())
			return;
		
		SelectPrimaryWeapon();
    }

	/// <summary>
	/// Leaves the selection unchanged when there is no primary ship view; a LargeDoubleSelection
	/// primary selects both of its weapons as a pair.
	/// </summary>
	private void SelectPrimaryWeapon()
	{
		var primaryWeapon = GetPrimaryWeapon();
        IPlayerWeapon secondaryWeapon = null;
		
		var player = GetPrimaryShip();
		if(player == null)
			return;
		
        if (player.Model.PlayerCraftData.ShipLengthType == ShipLengthType.LargeDoubleSelection)
        {
            secondaryWeapon = GetSecondaryWeapon();
        }
        else
        {
            secondaryWeapon = null;
        }
		WeaponSelected(primaryWeapon, secondaryWeapon);
	}

	/// <summary>
	/// Linear search of the views for the model's primary ship; null when its view does not exist.
	/// GetSecondaryShip below works the same way.
	/// </summary>
	public PlayerCraftView GetPrimaryShip()
	{
		var primaryShip = world.GetPrimaryShip();
		foreach (var playerCraft in PlayerCrafts)
		{
        	if(playerCraft.Model != primaryShip)
	            continue;
	
			return playerCraft;
		}
		return null;
	}
	
	public PlayerCraftView GetSecondaryShip()
	{
		var secondaryShip = world.GetSecondaryShip();
		foreach (var playerCraft in PlayerCrafts)
		{
        	if(playerCraft.Model != secondaryShip)
	            continue;
			
			return playerCraft;
		}
		return null;
	}
    private IPlayerWeapon GetPrimaryWeapon()
    {
		var primaryShip = GetPrimaryShip();
		
		if(primaryShip == null)
			return null;
			
		return primaryShip.Model.Weapon1;
    }

	/// <summary>
	/// Returns the primary ship's second weapon, not a weapon of the secondary ship.
	/// </summary>
	private IPlayerWeapon GetSecondaryWeapon()
    {
		var primaryShip = GetPrimaryShip();
		
		if(primaryShip == null)
			return null;
			
		return primaryShip.Model.Weapon2;
    }

    internal void WeaponSelected(IPlayerWeapon playerWeapon)
    {
        this.WeaponSelected(playerWeapon, null);
    }

    /// <summary>
    /// An empty weapon can't be selected, except the primary ship's first weapon. Selecting flashes
    /// the chosen turret and plays a select sound.
    /// </summary>
    internal void WeaponSelected(IPlayerWeapon playerWeapon, IPlayerWeapon playerWeapon2)
    {
        if (playerWeapon.NumRounds == 0 && playerWeapon != GetPrimaryShip().Model.Weapon1)
            return;

        currentWeapon = playerWeapon;
		currentWeapon2 = playerWeapon2;
        FlashSelection();
        this.PlaySelectAudio(playerWeapon);
    }
	
	/// <summary>
	/// Only runs when there is a secondary ship. It marks the turret slot holding currentWeapon and
	/// stops the other animations; the paired currentWeapon2 is not marked.
	/// </summary>
	private void FlashSelection()
	{
		if(GetSecondaryShip() == null)
			return;
		
		foreach (var playerCraft in PlayerCrafts)
		{
			if(playerCraft == null)
				continue;
			
			if(playerCraft.Model.Weapon1 == currentWeapon)
			{
				playerCraft.PlaySelection1();
			}
			else
			{
				playerCraft.StopAnimation1();
			}
			
			if(playerCraft.Model.Weapon2 == currentWeapon)
			{
				playerCraft.PlaySelection2();
			}
			else
			{
				playerCraft.StopAnimation2();
			}
		}
	
	}

    /// <summary>
    /// Silent during the first 0.1 s of world time, so the selection made in Start plays no sound;
    /// the defence gun check comes before the gun check.
    /// </summary>
    private void PlaySelectAudio(IPlayerWeapon weapon)
    {
        if (GameTime < .1f)
            return;

        if (weapon.WeaponData.IsDefenceGun())
            AudioHelper.PlayCIWSSelect(this.transform.position);
        else if (weapon.WeaponData.IsGun())
            AudioHelper.PlayGunSelect(this.transform.position);
        else if (weapon.WeaponData.IsMissile())
            AudioHelper.PlayMissileSelect(this.transform.position);
        else if (weapon.WeaponData.IsHelicopter())
            AudioHelper.PlayHeliSelectedVO(this.transform.position);
        else if (weapon.WeaponData.IsJet())
            AudioHelper.PlayHarrierSelectedVO(this.transform.position);
    }

    internal IPlayerWeapon SelectedWeapon()
    {
        return currentWeapon;
    }

    /// <summary>
    /// Restarts the one-second border flash, records whether the damage was to a non-player ship
    /// for the border colour, sounds the alarm and shakes the camera if it can.
    /// </summary>
    internal void FriendlyDamaged(GameObject gameObject, int? hitPoints, bool nonPlayerShip)
    {
        AudioHelper.PlayHitExplosion(Vector3.zero);
        showDamageEndTime = Time.time + SHOW_DAMAGE_TIME;
        this.nonPlayerShip = nonPlayerShip;

        audioHelper.PlayAlarm(gameObject);        
        if(CameraShaker != null && CameraShaker.animation != null)
            CameraShaker.animation.Play();
    }

    /// <summary>
    /// Enum value 1 maps to element 0; values past the end of the list give null. Every Get method
    /// below uses the same mapping.
    /// </summary>
    public Material GetMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (PlayerCraftMaterials.Count <= index)
            return null;

        return PlayerCraftMaterials[index];
    }
    public Material GetShadowMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (PlayerCraftShadowMaterials.Count <= index)
            return null;
		
        return PlayerCraftShadowMaterials[index];
    }

    public Material GetTurret1Material(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (PlayerCraftTurret1Materials.Count <= index)
            return null;
		
        return PlayerCraftTurret1Materials[index];
    }

    public Material GetTurret2Material(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (PlayerCraftTurret2Materials.Count <= index)
            return null;
		
        return PlayerCraftTurret2Materials[index];
    }

    public Material GetDamageMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (PlayerCraftDamageMaterials.Count <= index)
            return null;

        return PlayerCraftDamageMaterials[index];
    }

    public Mesh GetLayer0Mesh(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer0Meshes.Count <= index)
            return null;

        return Layer0Meshes[index];
    }

    public Mesh GetLayer1Mesh(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer1Meshes.Count <= index)
            return null;

        return Layer1Meshes[index];
    }

    public Mesh GetLayer2Mesh(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer2Meshes.Count <= index)
            return null;

        return Layer2Meshes[index];
    }

    public Material GetLayer1Material(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer1Materials.Count <= index)
            return null;

        return Layer1Materials[index];
    }

    public Material GetLayer2Material(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer2Materials.Count <= index)
            return null;

        return Layer2Materials[index];
    }
    
    public Material GetLayer1DamageMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer1DamageMaterials.Count <= index)
            return null;

        return Layer1DamageMaterials[index];
    }
    
    public Material GetLayer2DamageMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer2DamageMaterials.Count <= index)
            return null;

        return Layer2DamageMaterials[index];
    }

    public Material GetLayer1ShadowMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer1ShadowMaterials.Count <= index)
            return null;

        return Layer1ShadowMaterials[index];
    }

    public Material GetLayer2ShadowMaterial(PlayerCraftType playerCraftType)
    {
        int index = ((int)playerCraftType) - 1;
        if (Layer2ShadowMaterials.Count <= index)
            return null;

        return Layer2ShadowMaterials[index];
    }
	
	internal Vector3 GetPlayerShipVelocity()
	{
		return worldMovement;
	}
	
	/// <summary>
	/// UnPause below won't resume after game over; it shows the score screen and stays paused.
	/// </summary>
	internal void Pause()
	{
		Paused = true;
	}

	internal void UnPause()
	{
		if (gameOver)
		{
			ShowEndLevelScreen();
			return;
		}

		Paused = false;
            
	}

	/// <summary>
	/// Only opens the menu, with the loading background, and never closes it.
	/// </summary>
	public void ShowMenu()
	{
		if(menuShown)
			return;
		
		ShowPauseMenu(true);
	}
	
	/// <summary>
	/// Removes "Level" and "/" and parses the rest: "Level2" gives 2, while "Level1Patrol" leaves
	/// "1Patrol" and gives -1.
	/// </summary>
	public int CurrentLevel
	{
		get 
		{
			var trimmedLevelName = level.Replace("Level", string.Empty);
			trimmedLevelName = trimmedLevelName.Replace("/", string.Empty);
			int levelNum;
			if(!int.TryParse(trimmedLevelName, out levelNum))
				return -1;
			return levelNum;
		}
	}

	public bool AlwaysShowAimHelper(GameObjectType enemyType)
	{
		return (currentWeapon.AimIndicatorEnemyActivated && enemyType == GameObjectType.Air) || 
			(currentWeapon.AimIndicatorMissilesActivated && enemyType == GameObjectType.Missile);
	}

	/// <summary>
	/// Z depth used for each render layer; Sea and any layer not listed get 0, and Debris at -5
	/// sits between Sea and EnemyTorpedos.
	/// </summary>
	public static float GetZFromLayer(RenderLayer renderLayer)
    {
        switch (renderLayer)
        {
            case  RenderLayer.Sea:
                return 0;
			case  RenderLayer.EnemyTorpedos:
				return -7;
			case  RenderLayer.StationaryObject:
				return -10;
			case  RenderLayer.Ships:
				return -15;
			case  RenderLayer.EnemyShips:
				return -20;
            case RenderLayer.EnemyLand:
                return -23;
			case  RenderLayer.Shadow:
				return -25;
			case  RenderLayer.Debris:
				return -5;
			case  RenderLayer.Missiles:
				return -30;
			case  RenderLayer.EnemyAircraft:
				return -35;
			case  RenderLayer.PlayerProjectileAircraft:
				return -40;
			default:
                return 0;
        }

    }
	/// <summary>
	/// True when a ray from the mouse hits any collider whose object has a Turret component; always
	/// false while paused.
	/// </summary>
	internal bool ShowSelectionCursor()
	{
		if(IsPaused)
			return false;
		
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		var hitObjects = Physics.RaycastAll(ray, float.PositiveInfinity);

		bool hit = false;

		foreach (var hitObject in hitObjects)
		{
			if(hitObject.collider.gameObject.GetComponent<Turret>() != null)
			{
				hit = true;
			}
		}
		
		return hit;
	}

	/// <summary>
	/// Reacts only to the craft in the TheMan position: if the selection is on another ship at that
	/// time, it switches back to the primary ship's weapons.
	/// </summary>
	internal void PlayerCraftDied(PlayerCraftView playerCraftView)
	{
		if(playerCraftView.Model.PlayerCraftPosition != PlayerCraftPosition.TheMan)
			return;
		
		if(SelectedWeapon() == null || GetPrimaryShip() == null || SelectedWeapon().Parent == GetPrimaryShip().Model)
			return;
		SelectWeaponOfShip(GetPrimaryShip());
	}

    public PoolObject InstantiateFromPool(PoolObject prefab)
    {
        return poolManager.InstantiateFromPool(prefab);
    }

	public PoolObject InstantiateFromPool(PoolObject prefab, Vector3 position, Quaternion rotation)
	{
		return poolManager.InstantiateFromPool(prefab, position, rotation);
	}

    internal void DestroyPooled(PoolObject obj)
    {
        poolManager.DestroyFromPool(obj);
    }

	/// <summary>
	/// Maps model audio events to AudioHelper calls; any type not listed is ignored.
	/// </summary>
	public void PlayAudioEvent(PlayAudioType type)
	{
		switch (type)
		{
			case PlayAudioType.RTB:
				audioHelper.PlayRTB();
				break;
			case PlayAudioType.EnemiesDetected1:
				audioHelper.PlayEnemiesDetected(); 
				break;
			case PlayAudioType.FiftyPercentComplete:
                audioHelper.Play50PercentComplete(); 
				break;
			case PlayAudioType.FinalEnemies:
                this.audioHelper.PlayFinalEnemies(); 
				break;
			case PlayAudioType.Protect:
				this.audioHelper.PlayVOProtectFriendlies();
				break;
			default:
				break;
		}
	}

    /// <summary>
    /// Spawns a new pooled marker at the given position each call, separate from the NoAmmo
    /// instance that follows the aim, and plays its animation if it has one.
    /// </summary>
    internal void PlayNoAmmo(Vector3 position)
    {
        var noAmmoMarker = this.InstantiateFromPool(NoAmmoPrefab, position, Quaternion.identity);
        noAmmoMarker.renderer.enabled = true;
        if (noAmmoMarker.animation != null)
        {
            noAmmoMarker.animation.Play();
        }
    }

    public void SwitchRendering()
    {
        this.Overlay.renderer.enabled = !this.Overlay.renderer.enabled;
    }

    public GameObject Overlay;
    /// <summary>
    /// While true, aim lines stay white even when the weapon cannot hit; OnClick clears it.
    /// </summary>
    private bool showingGunAimline;
    /// <summary>
    /// Count of CannotHitTarget results in a row, read and reset in OnUp.
    /// </summary>
    private int noAmmosInARow;
}

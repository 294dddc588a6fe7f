/*
 * Drives the on-screen ship for one IPlayerCraft model, for both player and NPC ships. Start looks
 * up the child transforms by name and then runs Init, which sets materials, meshes, attachments
 * and turrets, registers listeners for model and world events, and may start the submarine ping
 * loop. Each frame, Update moves the escort pointer and, only for living player ships, updates the
 * selection rings, turret aim, the CIWS sweep, attachment visibility, specular blend and tilt.
 * Model events for damage, EMP hits, CIWS fire and powerups start smoke, tilt, explosions, voice
 * lines and short coroutines. Kill starts the sinking sequence, and after that UpdateFromModel
 * moves the hulk on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BattleGroupModel;
using UnityEngine;
using Vector2 = BattleGroupModel.Vector2;

public class PlayerCraftView : GameObjectView<IPlayerCraft>
{
    /// <summary>
    /// Used as the maximum angle per second that UpdateCIWSFiring passes to Vector3.RotateTowards,
    /// scaled by Time.deltaTime, so the unit is radians per second.
    /// </summary>
    private const float CIWSROTATIONSPEED = 0.9599311f;

    /// <summary>
    /// A copy of Model.HitPoints that UpdateFromModel refreshes while the ship is alive.
    /// ThisDamaged subtracts the incoming amount from this copy to get the remaining hit points it
    /// reports and checks.
    /// </summary>
    public int HitPoints;
    
    public GameObject selected1;
    public GameObject selected2;
    public GameObject DamageSmokePrefab;
    
    private GameObject DamageSmoke1;
    private GameObject DamageSmoke2;
    private GameObject DamageSmoke3;
    private GameObject turret1;
    private GameObject turret2;
    private Transform imageParent;
    private Transform image;
    private GameObject shadow;
    private Transform layer1;
    private Transform layer2;
    private Transform layer1Shadow;
    private Transform layer2Shadow;
    private Transform LightsLeft;
    private Transform LightsRight;
    private GameObject electricity;
    /// <summary>
    /// StopAnimation1 and StopAnimation2 restore these scales after stopping a selection animation,
    /// because the animation can leave the ring at a different scale.
    /// </summary>
    public Vector3 selected1Size;
    public Vector3 selected2Size;
    /// <summary>
    /// Set to false after the first Update that gets past the NPC and dead checks. That Update
    /// places the turrets once more at z -31.
    /// </summary>
    private bool firstUpdate = true;
	/// <summary>
	/// Holds every smoke instance made by AddDamageSmoke, so that TurnOffParticles can stop them
	/// all. Entries can become null once Unity destroys them.
	/// </summary>
	private List<GameObject> damageSmokes= new List<GameObject>();
	public List<Material> SelectionMaterials;
	public GameObject		EscortPointer;
	/// <summary>
	/// The game time at which UpdateEscortHelper hides the pointer. ShowEscortPointer sets it to
	/// GameTime + 20.
	/// </summary>
	private float			hideEscortPointerTime = 0;
    private GameWorldView gameWorld;
	private GameObject ciws;
	private GameObject fiftyCal;
	public ShipTutorial ShipTutorialPrefab;
	private	GameObject thisAttachment;
	private	GameObject thisAttachment2;
	private	GameObject thisAttachment3;
	private	GameObject thisAttachmentChild;
	private	GameObject thisAttachment2Child;
	public bool IsDead;
	/// <summary>
	/// While ciwsFiring is true and ciwsTarget is non-null, UpdateCIWSFiring turns
	/// currentCIWSForward toward ciwsDestinationAngle. FireCIWS and Fire50Cal set and clear these
	/// fields around each one-second burst.
	/// </summary>
	private bool ciwsFiring = false;
	private GameObject ciwsTarget;
	private	Vector3 currentCIWSForward;
	/// <summary>
	/// A pitch offset in degrees. ThisDamaged sets it to ±15, and UpdateTilt adds it to the turn
	/// tilt, then moves it back to 0 at 30 degrees per second.
	/// </summary>
	private float damageTilt;
	private Vector3 ciwsDestinationAngle;
	
	public WeaponUINew Weapon1UI;
	public WeaponUINew Weapon2UI;
	
	public PlayerExplosions PlayerExplosionsPrefab;

    public override RenderLayer RenderLayer { get { return RenderLayer.Ships; } }

    public bool Disabled { get {return Model.Disabled; } }

    /// <summary>
    /// Start calls this after the child lookups, so image, shadow, the layers and gameWorld are
    /// already set. InitTurrets has to run before UpdateTurret and the SetDefenceGunForward calls,
    /// because turret2 is only assigned inside InitTurrets.
    /// </summary>
    public override  void Init()
    {
        electricity = transform.FindChild("Electricity").gameObject;
        // The EMP effect stays hidden until HitByEmpRoutine turns it on.
        electricity.active = false;
        
        if (IsNPC())
        {
            // NPC ships never show the first selection ring. Update also returns early for NPCs,
            // so the ring material is never refreshed for them.
            selected1.renderer.enabled = false;
        }

        Model.AddGameObjectDamagedListener(new GameObjectDamaged(ThisDamaged));
        if (image != null)
        {
            image.renderer.material = gameWorld.GetMaterial(Model.PlayerCraftType);
            image.GetComponent<SetRenderQueue>().UpdateRenderQueue();
        }

        if (shadow != null)
        {
            Material shadowMaterial = gameWorld.GetShadowMaterial(Model.PlayerCraftType);
            shadow.renderer.material = shadowMaterial;
            // A null shadow material is still assigned, and then the renderer is turned off so
            // nothing is drawn with it.
            if (shadowMaterial == null)
            {
                shadow.renderer.enabled = false;
            }
            shadow.GetComponent<SetRenderQueue>().UpdateRenderQueue();
        }

        InitLayers();
		ShowEscortPointer();
    
		SetupNavigationLights();
        SetupShipRoll();
		SetupScale();
		// GameObject.Find searches the whole scene by name, so these guns are scene objects rather
		// than children of this ship. OnCIWSAboutToFire moves one of them to the firing turret
		// each time.
		ciws = GameObject.Find("CIWS");
		fiftyCal = GameObject.Find("50Cal");

		// Attachment1
		SetupAttachment(Model.PlayerCraftData.AttachmentName, Model.PlayerCraftData.AttachmentPosition, ref thisAttachment); 
		SetupAttachment(Model.PlayerCraftData.Attachment2Name, Model.PlayerCraftData.Attachment2Position, ref thisAttachment2); 
		SetupAttachment(Model.PlayerCraftData.Attachment3Name, Model.PlayerCraftData.Attachment3Position, ref thisAttachment3); 
		// The first child is cached so that UpdateAttachment can show or hide it together with its
		// parent. Only attachments 1 and 2 get this treatment.
		if (thisAttachment != null && thisAttachment.transform.GetChildCount() > 0)
			thisAttachmentChild = thisAttachment.transform.GetChild(0).gameObject;
		
		if (thisAttachment2 != null && thisAttachment2.transform.GetChildCount() > 0)
			thisAttachment2Child = thisAttachment2.transform.GetChild(0).gameObject;
		
		base.Init();

        gameWorld.WorldObjects.AddPowerupActivatedListener(PowerupActivated);

        InitTurrets();
        UpdateTurret();
		// With a null aim, SetDefenceGunForward points each turret along its weapon's Forward.
		if(turret1 != null && Model.Weapon1 != null){
        	SetDefenceGunForward(null, turret1, Model.Weapon1);
		}
		if(turret2 != null && Model.Weapon2 != null){
        	SetDefenceGunForward(null, turret2, Model.Weapon2);
		}
        InitPing();
    }

    /// <summary>
    /// Ping is on when either ability slot is both unlocked and holds PingForSubmarines; &amp;&amp;
    /// binds tighter than ||. For example, a locked slot 1 with an unlocked ping in slot 2 still
    /// starts CheckForPing.
    /// </summary>
    private void InitPing()
    {
        bool isPingEquipped = false;
        IPlayerCraft playerCraft = Model;
        if (playerCraft.Ability1Unlocked && playerCraft.PlayerCraftData.SpecialAbility1 == SpecialAbility.PingForSubmarines ||
            playerCraft.Ability2Unlocked && playerCraft.PlayerCraftData.SpecialAbility2 == SpecialAbility.PingForSubmarines)
        {
            isPingEquipped = true;
        }

        if (isPingEquipped)
        {
			StartCoroutine(CheckForPing());
        }

    }
	
	/// <summary>
	/// PowerupActivated sets this flag when the ping ability is reported as deactivated, and
	/// nothing in this class sets it back to false. CheckForPing ends the next time it checks the
	/// flag.
	/// </summary>
	private bool deactivatePing;
    /// <summary>
    /// The world sends every powerup event here, so events for weapons that are not this ship's
    /// Weapon1 or Weapon2 are dropped first. For this ship, an activation pulses the matching
    /// selection ring and plays audio. A ping deactivation is only noticed when it comes with one
    /// of this ship's weapons.
    /// </summary>
    private void PowerupActivated(bool activated, IPlayerWeapon weapon, SpecialAbility ability)
    {
        if (weapon != this.GetWeapon1() && weapon != this.GetWeapon2())
        {
            return;
        }

        if (activated)
        {
            if (weapon == this.GetWeapon1())
            {
                StartCoroutine(this.PlaySelection1Enlarge());
            }

            if (weapon == this.GetWeapon2())
            {
                StartCoroutine(this.PlaySelection2Enlarge());
            }
            
            PlayAbilityAudio(ability);
        }

        if (ability == SpecialAbility.PingForSubmarines && !activated)
        {
           deactivatePing = true;
        }
    }

    private void PlayAbilityAudio(SpecialAbility ability)
    {
        // The generic activation sound always plays. A voice line follows only for the six
        // abilities listed, so ping and any other ability get no voice.
        AudioHelper.PlayAbilityActivated();

        Debug.Log(ability);
        switch (ability)
        {
            case SpecialAbility.AutoLoad:
                AudioHelper.PlayVOAutoLoad();
                break;

            case SpecialAbility.DamageControl:
                AudioHelper.PlayVODamageControl();
                break;
            
            case SpecialAbility.DoubleDamage:
                AudioHelper.PlayVODoubleDamage();
                break;
                
            case SpecialAbility.DualFire:
                AudioHelper.PlayVODualFire();
                break;

            case SpecialAbility.ECM:
                AudioHelper.PlayVOECM();
                break;

            case SpecialAbility.NoDamage:
                AudioHelper.PlayVONoDamage();
                break;
        }
    }
    
    /// <summary>
    /// Plays a ping every 5 seconds while any submarine exists. The flag is only checked between
    /// waits, so a deactivation can take up to 5 seconds to stop the loop.
    /// </summary>
    IEnumerator CheckForPing()
    {
        Debug.Log("Check For Ping");
		while(true){
			if (!deactivatePing){
				
				if (gameWorld.WorldObjects.NumSubs > 0){
					AudioHelper.PlayPing();
				}
				yield return new WaitForSeconds(5);
			}
			else{
				yield break;
			}
		}
    }

    /// <summary>
    /// An ImageYFraction of 0 keeps the prefab's scale. Otherwise y becomes x times the fraction;
    /// for example, x = 2 with a fraction of 0.5 gives y = 1.
    /// </summary>
    private void SetupScale()
    {
        if (Model.PlayerCraftData.ImageYFraction == 0)
            return;

        Vector3 newScale = image.transform.localScale;
        newScale.y = newScale.x * Model.PlayerCraftData.ImageYFraction;
        image.transform.localScale = newScale;
    }
    
    /// <summary>
    /// The turrets are direct children of image, so the weapon scale is divided by image's local
    /// scale to cancel the parent's scale. For example, a weapon scale of 40 on an image with x
    /// scale 80 gives a local x of 0.5. Weapon1 gets a tutorial only when a secondary ship exists.
    /// </summary>
    private void InitTurrets()
    {
        if (Model.Weapon1 != null)
        {
            turret1.transform.position = Model.Weapon1.Position.ToVector3Pos(-30.0f);
            float size = Model.Weapon1.GetWeaponScale();
            turret1.transform.localScale = new Vector3(size / image.localScale.x, size / image.localScale.y, 1);
            Model.Weapon1.AddOnCIWSFiredListener(OnCIWSFired);
            Model.Weapon1.AddOnCIWSAbouttoFireListeners(OnCIWSAboutToFire);
            if (gameWorld.GetSecondaryShip() != null)
            {
                CreateShipTutorial(Model.Weapon1.WeaponType, selected1.transform, Model.FlipHelpPointer);
            }
        }
        else
        {
            turret1.renderer.enabled = false;
        }
        
        // This runs whether or not Weapon1 exists. A missing material hides turret1 even when the
        // ship has a Weapon1.
        Material turret1Material = gameWorld.GetTurret1Material(Model.PlayerCraftType);
        turret1.renderer.material = turret1Material;
        if (turret1Material == null)
        {
            turret1.renderer.enabled = false;
        }

        var turret2Image = image.transform.FindChild("Turret2Image");
        var turret2Material = gameWorld.GetTurret2Material(Model.PlayerCraftType);
        // turret2 stays null unless both the child and a material exist, and later code checks for
        // that null. This branch reads Model.Weapon2 without a check, so a turret2 material
        // requires a non-null Weapon2.
        if (turret2Image != null && turret2Material != null)
        {
            turret2 = turret2Image.gameObject;
            turret2.transform.position = Model.Weapon2.Position.ToVector3Pos(-30.0f);
            // The turret starts facing opposite to the ship's forward direction.
            turret2.transform.right = (-Model.Forward).ToVector3(0);
            turret2.renderer.material = turret2Material;
            float size = Model.Weapon2.GetWeaponScale();
            turret2.transform.localScale = new Vector3(size / image.localScale.x, size / image.localScale.y, 1);
            Model.Weapon2.AddOnCIWSFiredListener(OnCIWSFired);
            Model.Weapon2.AddOnCIWSAbouttoFireListeners(OnCIWSAboutToFire);
        }
        else if (turret2Image != null)
        {
            turret2Image.renderer.enabled = false;
        }

        if (Model.Weapon2 != null && selected2 != null)
        {
            CreateShipTutorial(Model.Weapon2.WeaponType, selected2.transform, Model.FlipHelpPointer);
        }

    }

    /// <summary>
    /// Starts the roll clip at a point set by horizontal position: x from -480 to 480 maps to a
    /// fraction from 0 to 1. For example, x = 240 gives (240 + 480) / 960 = 0.75, so each clip
    /// starts three quarters of the way in. Submarines have their animation stopped instead.
    /// </summary>
    private void SetupShipRoll()
    {
        if (image.animation == null)
        {
            return;
        }

        if (Model.PlayerCraftType == PlayerCraftType.Submarine)
        {
            image.animation.Stop();
            return;
        }

        var screenWidth = 960.0f;

        float fraction = (Model.Position.X + screenWidth / 2) / screenWidth;
        foreach (AnimationState state in image.animation)
        {
            state.time = fraction * state.length;
        }

        image.animation.Play();
    }

    private void SetupNavigationLights()
    {
        if (LightsLeft != null)
        {
            LightsLeft.renderer.enabled = Model.PlayerCraftData.HasNavigationLights;
        }

        if (LightsRight != null)
        {
            LightsRight.renderer.enabled = Model.PlayerCraftData.HasNavigationLights;
        }
    }

    /// <summary>
    /// A layer-0 mesh replaces the mesh on both the image and its shadow. Layers 1 and 2 each need
    /// the layer, its shadow and a mesh; when only the mesh is missing, both renderers are hidden.
    /// The render queue is refreshed after every mesh or material change.
    /// </summary>
    private void InitLayers()
    {
        Mesh layer0Mesh = gameWorld.GetLayer0Mesh(Model.PlayerCraftType);
        if (layer0Mesh != null)
        {
            image.GetComponent<MeshFilter>().mesh = layer0Mesh;
            shadow.GetComponent<MeshFilter>().mesh = layer0Mesh;
            image.renderer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
            shadow.renderer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
        }

        Mesh layer1Mesh = gameWorld.GetLayer1Mesh(Model.PlayerCraftType);
        if (layer1 != null && layer1Mesh != null && layer1Shadow != null)
        {
            layer1.renderer.material = gameWorld.GetLayer1Material(Model.PlayerCraftType);
            layer1Shadow.renderer.material = gameWorld.GetLayer1ShadowMaterial(Model.PlayerCraftType);
            layer1.GetComponent<MeshFilter>().mesh = layer1Mesh;
            layer1Shadow.GetComponent<MeshFilter>().mesh = layer1Mesh;
            layer1.renderer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
            layer1Shadow.renderer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
        }
        else if (layer1 != null && layer1Shadow != null)
        {
            layer1.renderer.enabled = false;
            layer1Shadow.renderer.enabled = false;
        }

        Mesh layer2Mesh = gameWorld.GetLayer2Mesh(Model.PlayerCraftType);
        if (layer2 != null && layer2Mesh != null && layer2Shadow != null)
        {
            layer2.renderer.material = gameWorld.GetLayer2Material(Model.PlayerCraftType);
            layer2Shadow.renderer.material = gameWorld.GetLayer2ShadowMaterial(Model.PlayerCraftType);
            layer2.GetComponent<MeshFilter>().mesh = layer2Mesh;
            layer2Shadow.renderer.material = gameWorld.GetLayer2ShadowMaterial(Model.PlayerCraftType);
            layer2Shadow.GetComponent<MeshFilter>().mesh = layer2Mesh;
            layer2.renderer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
            layer2Shadow.renderer.GetComponent<SetRenderQueue>().UpdateRenderQueue();
        }
        else if (layer2 != null && layer2Shadow != null)
        {
            layer2.renderer.enabled = false;
            layer2Shadow.renderer.enabled = false;
        }
    }

    /// <summary>
    /// IsDead is set before KillIt starts, because KillIt only enables the sinking animation when
    /// IsDead is true. From then on, Update and UpdateFromModel follow their dead-ship paths.
    /// </summary>
    public override void Kill()
    {
        gameWorld.PlayerCraftDied(this);
        gameWorld.audioHelper.PlayVOAbandonShip();
        var explosions = (PlayerExplosions)Instantiate(PlayerExplosionsPrefab, transform.position, Quaternion.identity);
        explosions.Init(this);
        IsDead = true;
        StartCoroutine (KillIt());

    }

    /// <summary>
    /// Plays the sinking animation at half speed, and fades the CIWS launch audio to silence over
    /// about one second per unit of volume. The animation runs even when the volume is already 0.
    /// </summary>
    IEnumerator KillIt()
    {
        AudioSource ciwsLaunchAudio = gameWorld.audioHelper.ciwsLaunchSource.audio;
        AnimationState anim = imageParent.animation["sinking"];
        anim.speed = 0.5f;
        if (IsDead)
        {
            anim.enabled = true;
        }
        while (ciwsLaunchAudio.volume > 0)
        {
            ciwsLaunchAudio.volume -= Time.deltaTime;
            yield return null;
        }
    }
    
    /// <summary>
    /// The null checks let this run on ships that lack either ring or either weapon panel.
    /// </summary>
    private void HideUI()
    {
        if (selected1 != null)
        {
            selected1.renderer.enabled = false;
        }
        if (selected2 != null)
        {
            selected2.renderer.enabled = false;
        }
		if(Weapon1UI != null)
		{
			Weapon1UI.Hide();
		}
		if(Weapon2UI != null)
		{
			Weapon2UI.Hide();
		}
    }
    
    private void HideTurrets()
    {
        if (turret1 != null)
        {
            turret1.renderer.enabled = false;
        }
        if (turret2 != null)
        {
            turret2.renderer.enabled = false;
        }
    }
    
    /// <summary>
    /// Setting emit to false stops new particles, and particles already alive play out. Children
    /// with no emitter are destroyed. Object.Destroy is deferred until later in the frame, so
    /// destroying children inside the foreach does not disturb the loop.
    /// </summary>
    private void TurnOffParticles()
    {
		foreach(var go in damageSmokes){
			if (go == null)
				continue;
			
			foreach(Transform t in go.transform){
				var pe = t.gameObject.GetComponent<ParticleEmitter>();
				
				if (pe == null){
					GameObject.Destroy(t.gameObject);
					continue;
				}
				pe.emit = false;
			}
			var smoke = go.GetComponent<ParticleEmitter>();
			
			if (smoke == null){
				continue;
			}

			smoke.emit = false;
		}
        
    }
    
    private void HideShadows()
    {
        if (shadow != null)
        {
            shadow.renderer.enabled = false;
        }
        if (layer1Shadow != null)
        {
            layer1Shadow.renderer.enabled = false;
        }
        if (layer2Shadow != null)
        {
            layer2Shadow.renderer.enabled = false;
        }
    }
	
	private void HideAttachments()
	{
		HideAttachment(thisAttachment);
		HideAttachment(thisAttachment2);
		HideAttachment(thisAttachment3);
	}
	
	/// <summary>
	/// Hides the attachment and its direct children only; deeper descendants keep their renderers.
	/// </summary>
	private void HideAttachment(GameObject attachment)
	{
		if (attachment == null)
			return;
		
		if (attachment.renderer != null)
			attachment.renderer.enabled = false;
		
		for(int i = 0; i < attachment.transform.childCount; ++i)
		{
			Transform t = attachment.transform.GetChild(i);
			if (t.renderer != null)
				t.renderer.enabled = false;
		}
	}
    
    private void DoKill()
    {
        base.Kill();
    }

    private void CreateShipTutorial(WeaponType weaponType, Transform parent, bool flip)
    {
        StartCoroutine(CreateShipTutorialInternal(weaponType, parent, flip));
    }

    /// <summary>
    /// Polls every 0.1 seconds while the game is paused, then spawns the tutorial at the parent's
    /// position. HideTutorial removes it 5 seconds later.
    /// </summary>
    private IEnumerator CreateShipTutorialInternal(WeaponType weaponType, Transform parent, bool flip)
    {
        while (gameWorld.IsPaused)
        {
            yield return new WaitForSeconds(0.1f);
        }
        var shipTutorial = (ShipTutorial)Instantiate(ShipTutorialPrefab, parent.position, Quaternion.identity);
        shipTutorial.Init(weaponType, parent, flip, Model.ShipHelpPlacement);

        StartCoroutine(HideTutorial(shipTutorial));
    }
    
    IEnumerator HideTutorial(ShipTutorial shipTutorial)
    {
        yield return new WaitForSeconds(5.0f);
        Destroy(shipTutorial.gameObject);
    }
	
	
	/// <summary>
	/// Returns without setting theAttachment when quality is low, the name is empty or no prefab
	/// matches, so the field stays null and later code checks for that. The offset is applied along
	/// image's right and up axes so it follows the hull's rotation; for example, (10, 4) gives
	/// image.position + 10·right + 4·up. Local z is then forced to -5.
	/// </summary>
	private void SetupAttachment(string attachmentName, iVector2 attachmentPosition, ref GameObject theAttachment)
	{
		if (QualityHelper.IsLowQuality())
		{
			return;
		}
		
		if (String.IsNullOrEmpty(attachmentName))
			return;

        GameObject go = GetAttachment(attachmentName);
		
		if (go == null)
			return;

        var attachmentPos = VectorHelpers.ToVector3Pos(attachmentPosition);
		var pos = image.position + image.right* attachmentPos.x + image.up*attachmentPos.y;
		
		theAttachment = Instantiate(go, pos, Quaternion.identity) as GameObject;
		theAttachment.transform.parent = image.transform;
		
		theAttachment.transform.localRotation = Quaternion.identity;
		var localPos = theAttachment.transform.localPosition;
		localPos.z = -5;
		theAttachment.transform.localPosition = localPos;
	}
	
	/// <summary>
	/// Compares names without regard to case and returns the first match, or null when none
	/// matches.
	/// </summary>
	private GameObject GetAttachment(string name)
	{
		foreach(var go in gameWorld.Attachments)
		{
			if (go.name.ToLower() != name.ToLower())
				continue;
			
			return go;
		}
		
		return null;
	}
	
	/// <summary>
	/// Only escort ships get a pointer. The prefab reference in EscortPointer is replaced by the
	/// new instance, and UpdateEscortHelper later sets it to null once the pointer is hidden.
	/// </summary>
	private void ShowEscortPointer()
	{
		if(Model.PlayerCraftPosition == PlayerCraftPosition.Escort)
		{
			EscortPointer = Instantiate(EscortPointer) as GameObject;
			EscortPointer.transform.parent = this.transform;
			EscortPointer.transform.localPosition = Vector3.zero;
			EscortPointer.transform.GetChild(0).renderer.enabled = true;
			hideEscortPointerTime = gameWorld.GameTime + 20;
		}
	}
	
    /// <summary>
    /// FindChild returns null for a missing child, so a missing ImageParent, Image, Shadow,
    /// DamageSmoke or Turret1Image child throws here. The layer and light children may be missing,
    /// because later code checks them for null. The EMP listener is registered before Init runs.
    /// </summary>
    void Start()
    {
		imageParent = transform.FindChild("ImageParent");
		image = imageParent.FindChild("Image");
		shadow = image.transform.FindChild("Shadow").gameObject;
        gameWorld = GameWorldView.GameWorldStatic;
        DamageSmoke1 = transform.FindChild("DamageSmoke1").gameObject;
        DamageSmoke2 = transform.FindChild("DamageSmoke2").gameObject;
        DamageSmoke3 = transform.FindChild("DamageSmoke3").gameObject;
        turret1 = image.transform.FindChild("Turret1Image").gameObject;
        layer1 = image.FindChild("Layer1");
        layer2 = image.FindChild("Layer2");
        layer1Shadow = image.FindChild("Layer1Shadow");
        layer2Shadow = image.FindChild("Layer2Shadow");
        LightsLeft = image.FindChild("LightsLeft");
        LightsRight = image.FindChild("LightsRight");

        Model.AddHitByEMPListener(HitByEMP);
        Init();
    }

    /// <summary>
    /// The escort pointer is updated even for NPC or dead ships. Everything after the early return
    /// runs only for living player ships, with the one-time turret placement last.
    /// </summary>
    void Update()
    {
        UpdateEscortHelper();
        
        if (IsNPC() || IsDead)
        {
            return;
        }

        if (selected1 != null && Model.Weapon1 != null)
        {
            SetMaterialFromWeapon(Model.Weapon1, Model.Weapon2, selected1);
        }
        if (selected2 != null && Model.Weapon2 != null)
        {
            SetMaterialFromWeapon(Model.Weapon2, Model.Weapon1, selected2);
        }

        Update_DEBUGUI();
        UpdateTurret();
        UpdateCIWSFiring();
        UpdateAttachment();
        UpdateSpecular();
        UpdateTilt();

        if (firstUpdate)
        {
            UpdateTurretPositions();
            firstUpdate = false;
        }
    }

    private void Update_DEBUGUI()
    {
        if (gameWorld.DEBUG_UIDisabled)
        {
            if (selected1 != null)
            {
                selected1.renderer.enabled = false;
            }
            if (selected2 != null)
            {
                selected2.renderer.enabled = false;
            }
        }
    }

    private void UpdateTurretPositions()
    {
        if (Model.Weapon1 != null && turret1 != null)
        {
            turret1.transform.position = Model.Weapon1.Position.ToVector3Pos(-31.0f);
        }
        if (Model.Weapon2 != null && turret2 != null)
        {
            turret2.transform.position = Model.Weapon2.Position.ToVector3Pos(-31.0f);
        }
    }

    /// <summary>
    /// The tilt is -TurnTiltAmount × 10 plus damageTilt, clamped to ±15 degrees. For example, a
    /// TurnTiltAmount of 1 with a damageTilt of 15 gives -10 + 15 = 5. A 15-degree damage jolt
    /// takes 0.5 seconds to decay.
    /// </summary>
    private void UpdateTilt()
    {
        var maxTurn = 15.0f;
        var turnTilt = -Model.TurnTiltAmount * 10.0f + damageTilt;

        turnTilt = Mathf.Clamp(turnTilt, -maxTurn, maxTurn);
        imageParent.transform.localRotation = Quaternion.Euler(turnTilt, 0, 0);
        damageTilt = Mathf.MoveTowards(damageTilt, 0, Time.deltaTime * 30);
    }

    /// <summary>
    /// The cube of the dot product keeps its sign, so a hull facing away gives a negative value
    /// that is clamped to 0. For example, a dot of 0.8 gives 0.512 × 1.5 = 0.768. Only the image
    /// material is checked for _Blend; both layer materials are then written as well.
    /// </summary>
    private void UpdateSpecular()
    {
        Vector3 lightDir = new Vector3(-1, -1, -1);
        lightDir.Normalize();
        float dot = Vector3.Dot(lightDir, -image.transform.forward);

        float blend = Mathf.Clamp(dot * dot * dot * 1.5f, 0, 1);
        
        if (image.renderer.material.HasProperty("_Blend"))
        {
            image.renderer.material.SetFloat("_Blend", blend);
            layer1.renderer.material.SetFloat("_Blend", blend);
            layer2.renderer.material.SetFloat("_Blend", blend);
        }
    }

	private void UpdateAttachment()
	{
		if (thisAttachment != null && thisAttachment.renderer != null)
		{
			// || short-circuits, so Weapon1 is only read when the hide-on-fire flag is set. The
			// attachment is visible unless the flag is set and the weapon is firing.
			bool enabled = !Model.PlayerCraftData.AttachmentHideOnFire || !Model.Weapon1.IsFiring;
			
			thisAttachment.renderer.enabled = enabled;
			if (thisAttachmentChild != null)
				thisAttachmentChild.renderer.enabled = enabled;
		}
		
		if (thisAttachment2 != null && thisAttachment2.renderer != null)
		{
			bool enabled = !Model.PlayerCraftData.Attachment2HideOnFire || !Model.Weapon2.IsFiring;
			
			thisAttachment2.renderer.enabled = enabled;
			if (thisAttachment2Child)
				thisAttachment2Child.renderer.enabled = enabled;
		}
		
	}

    /// <summary>
    /// Each frame turns the gun's up vector by at most CIWSROTATIONSPEED × deltaTime radians toward
    /// the far edge of the sweep. The gun is chosen here by ship type: Destroyer uses the CIWS, and
    /// every other type uses the .50 cal.
    /// </summary>
    private void UpdateCIWSFiring()
    {
		if (!ciwsFiring)
		{
			return;
		}
		if(ciwsTarget == null)
		{
			return;
		}
	
		currentCIWSForward = Vector3.RotateTowards(currentCIWSForward, ciwsDestinationAngle, CIWSROTATIONSPEED * Time.deltaTime,10f);

        if (Model.PlayerCraftType == PlayerCraftType.Destroyer)
        {
            ciws.transform.up = currentCIWSForward;
        }
        else
        {
            fiftyCal.transform.up = currentCIWSForward;
        }
    }

	/// <summary>
	/// Keeps the pointer 50 units along -z from the ship until the game time passes
	/// hideEscortPointerTime. It then hides the pointer and drops the reference, which turns this
	/// into a no-op.
	/// </summary>
	private void UpdateEscortHelper()
	{
		if(EscortPointer == null)
		{
			return;
		}
		
		EscortPointer.transform.position = transform.position + Vector3.back*50;
		
		if(gameWorld.GameTime > hideEscortPointerTime)
		{
			EscortPointer.transform.GetChild(0).renderer.enabled = false;
			EscortPointer = null;
		}
	}

    private void SetMaterialFromWeapon(IPlayerWeapon weapon, IPlayerWeapon otherWeapon, GameObject selectionObject)
	{
		var materialIndex = GetSelectionMaterialIndex(weapon, otherWeapon, selectionObject);

		selectionObject.renderer.material = SelectionMaterials[materialIndex];
	}

    /// <summary>
    /// With no ability active, the index is 1 for a loaded selected weapon, 2 for an empty selected
    /// one, 3 for loaded but not selected, and 4 for empty and not selected; for example, empty and
    /// not selected gives 2 + 2 = 4. The offensive abilities force 5 and are checked before the
    /// aim-missile and defence abilities, which force 6 when active on either weapon. The index 0
    /// is never returned.
    /// </summary>
    private int GetSelectionMaterialIndex(IPlayerWeapon weapon, IPlayerWeapon otherWeapon, GameObject selectionObject)
    {
        int index = 0;
        
        bool workingWeapon = weapon.NumRounds > 0;
        if (workingWeapon)
        {
            index = 1;
        }
        else
        {
            index = 2;
        }

        bool selectedWeapon = weapon == gameWorld.SelectedWeapon();
        if (!selectedWeapon)
        {
            index += 2;
        }

        if (weapon.DoubleDamageActivated || weapon.DoubleReloadActivated || weapon.ExpandedAOEActivated || weapon.AimIndicatorEnemyActivated)
        {
            index = 5;
        }
        else if (weapon.AimIndicatorMissilesActivated || weapon.DefenceAbilityActivated ||
                 otherWeapon != null && (otherWeapon.AimIndicatorMissilesActivated || otherWeapon.DefenceAbilityActivated))
        {
            index = 6;
        }

        return index;
    }

	/// <summary>
	/// Returns white while the selection animation plays. Otherwise the colour is green when the
	/// weapon has rounds and red when it is empty, with alpha 1 when selected and 0.5 when not.
	/// </summary>
	private Color GetColorForWeapon(IPlayerWeapon weapon, GameObject selectionObject)
	{
		Selection selection = selectionObject.GetComponent<Selection>();
        if (selection != null && selection.PlayingSelectionAnimation)
		{
			return Color.white;
		}
		
		bool selectedWeapon = weapon == gameWorld.SelectedWeapon () ;
		bool workingWeapon =  weapon.NumRounds > 0;

        float alpha = selectedWeapon ? 1.0f : 0.5f;
        if (workingWeapon)
        {
            return new Color(0.2f, 0.9f, 0.2f, alpha);
        }
        else
        {
            return new Color(0.9f, 0.2f, 0.2f, alpha);
        }
	}
	
	/// <summary>
	/// Returns false before a model is assigned, so callers treat a ship without a model as a
	/// player ship.
	/// </summary>
	private bool IsNPC()
	{
        if (Model == null)
            return false;

		return Model.IsNPC();
	}

    /// <summary>
    /// Only the first current aim is used. A turret follows the aim only while its weapon is the
    /// current weapon and not firing. Non-defence guns also need CanFire to report CanHitTarget,
    /// and the weapon position is placed at the aim's z so the direction lies in that plane. While
    /// firing, the turret faces the weapon's Forward instead.
    /// </summary>
    private void UpdateTurret()
    {
        Vector3? aimPosition = gameWorld.currentAims.Count > 0 ? (Vector3?)gameWorld.currentAims[0].Position : null;

        if (turret1 != null)
        {
            if (gameWorld.currentWeapon == Model.Weapon1 && !Model.Weapon1.IsFiring)
            {
                if (Model.Weapon1.WeaponData.IsDefenceGun())
                {
                    SetDefenceGunForward(aimPosition, turret1, Model.Weapon1);
                }
                else
                {
                    if (aimPosition != null && Model.Weapon1.CanFire(VectorHelpers.ToVector2Pos((Vector3) aimPosition)) == FireAtPositionResult.CanHitTarget)
                    {
                        var turretRightDir = aimPosition.Value - VectorHelpers.ToVector3Pos(Model.Weapon1.Position, ((Vector3) aimPosition).z);
                        turretRightDir.Normalize();
                        
                        turret1.transform.right = turretRightDir;

                        // Setting transform.right can leave the turret turned 180 degrees about y,
                        // which flips it. Rotating by Mathf.PI (half a turn) about its right axis
                        // turns it upright again.
                        if (turret1.transform.rotation.eulerAngles.y == 180.0f)
                        {
                            turret1.transform.RotateAround(turret1.transform.right, Mathf.PI);
                        }
                    }
                }
            }
            
            if (Model.Weapon1 != null && Model.Weapon1.IsFiring)
            {
                turret1.transform.right = Model.Weapon1.Forward.ToVector3Pos();
            }
        }
        if (turret2 != null)
        {
            // Turret2 also tracks the aim when Weapon2 is the second current weapon, the case
            // where WeaponSelected receives both weapons.
            if (gameWorld.currentWeapon == Model.Weapon2 || gameWorld.currentWeapon2 == Model.Weapon2)
            {
                if (!Model.Weapon2.IsFiring)
                {
                    if (Model.Weapon2.WeaponData.IsDefenceGun())
                    {
                        SetDefenceGunForward(aimPosition, turret2, Model.Weapon2);
                    }
                    else
                    {
                        if (!Model.Weapon2.IsFiring)
                        {
                            if (gameWorld.currentWeapon == Model.Weapon2 || gameWorld.currentWeapon2 == Model.Weapon2)
                            {
                                if (aimPosition != null && Model.Weapon2.CanFire(VectorHelpers.ToVector2Pos((Vector3) aimPosition)) == FireAtPositionResult.CanHitTarget)
                                {
                                    var turretRightDir = aimPosition.Value - VectorHelpers.ToVector3Pos(Model.Weapon2.Position, ((Vector3) aimPosition).z);
                                    turretRightDir.Normalize();
                                
                                    turret2.transform.right = turretRightDir;
                                    if (turret2.transform.rotation.eulerAngles.y == 180.0f)
                                    {
                                        turret2.transform.RotateAround(turret2.transform.right, Mathf.PI);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (Model.Weapon2 != null && Model.Weapon2.IsFiring)
            {
                turret2.transform.right = Model.Weapon2.Forward.ToVector3Pos();
            }
        }
    }

    /// <summary>
    /// The aim position is only tested for null. When it is set, the direction comes from
    /// gameWorld.GetTurretDirection rather than from the aim point; when it is null, the turret
    /// points along the weapon's Forward.
    /// </summary>
    private void SetDefenceGunForward(Vector3? aimPosition, GameObject turret, IPlayerWeapon weapon)
    {
        if (aimPosition != null)
        {
            Vector2 turretDir = gameWorld.GetTurretDirection(weapon);
            turretDir.Normalize();
            turret.transform.right = turretDir.ToVector3();

        }
        else
        {
            turret.transform.right = weapon.Forward.ToVector3Pos();
        }

        if (turret.transform.rotation.eulerAngles.y == 180.0f)
        {
            turret.transform.RotateAround(turret.transform.right, Mathf.PI);
        }
        
    }

	internal override void UpdateFromModel()
	{
		// A dead ship skips base.UpdateFromModel, so the model no longer places it. Instead it
		// moves against the player ship's velocity each frame.
		if (IsDead)
		{
			transform.position -= gameWorld.GetPlayerShipVelocity() * Time.deltaTime;
			return;
		}
		
		HitPoints = Model.HitPoints;
		
		base.UpdateFromModel();
	}
	
	/// <summary>
	/// Smoke slots turn on below 75%, 50% and 25% hull, and each slot is filled only once because
	/// the childCount check blocks repeats. For example, HullStrength 20 with 9 hit points gives
	/// 0.45, which fills slots 1 and 2. The float casts avoid integer division. At 1 hit point or
	/// fewer, the damaged materials are swapped in.
	/// </summary>
	private void UpdateDamageSmokeFromModel()
	{
		if (QualityHelper.IsLowQuality())
		{
            return;
		}
		float normalizedHp = (float)Model.HitPoints / (float)Model.PlayerCraftData.HullStrength;
		if (normalizedHp < 0.75f && DamageSmoke1.transform.childCount == 0)
		{
			AddDamageSmoke(DamageSmoke1);
		}
		
		if (normalizedHp < 0.5f && DamageSmoke2.transform.childCount == 0)
		{
			AddDamageSmoke(DamageSmoke2);
		}
		
		if (normalizedHp < 0.25f && DamageSmoke3.transform.childCount == 0)
		{
			AddDamageSmoke(DamageSmoke3);
		}
        if (gameWorld != null)
        {
			var damageMat = gameWorld.GetDamageMaterial(Model.PlayerCraftType);
			if(Model.HitPoints <= 1 && image != null && damageMat != null) {
				image.renderer.material = damageMat;
				image.GetComponent<SetRenderQueue>().UpdateRenderQueue();
                layer1.renderer.material = gameWorld.GetLayer1DamageMaterial(Model.PlayerCraftType);
                layer1.GetComponent<SetRenderQueue>().UpdateRenderQueue();
                layer2.renderer.material = gameWorld.GetLayer2DamageMaterial(Model.PlayerCraftType);
                layer2.GetComponent<SetRenderQueue>().UpdateRenderQueue();
            }
        }
    }

    /// <summary>
    /// Once the smoke is parented under a slot, that slot's childCount is above zero, which stops
    /// UpdateDamageSmokeFromModel from adding another.
    /// </summary>
    private void AddDamageSmoke(GameObject parent)
    {
        GameObject smoke = Instantiate(DamageSmokePrefab) as GameObject;
        smoke.transform.parent = parent.transform;
        smoke.transform.localPosition = Vector3.zero;
		
		damageSmokes.Add(smoke);
	}
	
	/// <summary>
	/// Reports the remaining hit points to the world. A hit with no origin skips the explosion,
	/// smoke, tilt and critical voice. The tilt needs the origin more than 10 units away in Y; for
	/// example, deltaPos.Y = 12 gives +15. The critical voice plays only when exactly 1 hit point
	/// remains, such as 3 hit points minus 2.
	/// </summary>
	private void ThisDamaged(IGameObject damagedObject, int amount, Vector2? damageOrigin)
	{
        gameWorld.FriendlyDamaged( this.gameObject,HitPoints - amount, Model.PlayerCraftPosition == PlayerCraftPosition.Escort );
		
		if (damageOrigin == null)
			return;
		
		var deltaPos = Model.Position - damageOrigin.Value;
		
        SpawnExplosion(HitType.HitExplsion, damageOrigin.Value.ToVector3Pos(-30.0f), true);
		UpdateDamageSmokeFromModel();
		
		if (deltaPos.Y > 10)
		{
			damageTilt = 15;
		}
		else if (deltaPos.Y < -10)
		{
			damageTilt = -15;
		}

		if (HitPoints - amount == 1)
		{
            if (gameWorld.GetPrimaryShip() == this)
            {
                gameWorld.audioHelper.PlayVOFlagshipCritical();
            }
            else
            {
                gameWorld.audioHelper.PlayVOSecondaryCritical();
            }
		}
	}

    /// <summary>
    /// Returns true for NPC ships or while paused, and false when dead. A turret named "Turret1"
    /// maps to Weapon1 and any other name to Weapon2. Re-selecting the current weapon is a no-op.
    /// </summary>
    internal bool SelectWeapon(Turret turret)
    {
        if (IsNPC() || gameWorld.IsPaused)
            return true;

        if (IsDead)
            return false;

        IPlayerWeapon weaponToSelect = turret.name == "Turret1" ? Model.Weapon1 : Model.Weapon2;

        
        if (gameWorld.SelectedWeapon() == weaponToSelect)
        {
            return true;
        }

        bool isPrimaryShip = this == gameWorld.GetPrimaryShip();
        // This refuses a non-primary ship's weapon that is partway through reloading (0 < t < 1),
        // and any firing weapon, with no-ammo feedback. The exception is the primary ship's
        // Weapon1, which returns true without being selected.
        if ((weaponToSelect.NormalizedReloadTime > 0 && weaponToSelect.NormalizedReloadTime != 1.0f && isPrimaryShip == false) || weaponToSelect.IsFiring)
        {
            if (weaponToSelect != gameWorld.GetPrimaryShip().GetWeapon1())
            {
                gameWorld.audioHelper.PlayNoSecondaryAmmunitionVO();
                gameWorld.PlayNoAmmo(transform.position);
                return false;
            }

            return true;
        }

        // Destroyer-length ships select both weapons at once.
        if (Model.PlayerCraftData.ShipLengthType == ShipLengthType.Destroyer)
        {
            gameWorld.WeaponSelected(Model.Weapon1, Model.Weapon2);    
        }
        else
        {
            gameWorld.WeaponSelected(weaponToSelect);
        }
        
        return true;

    }
    
    /// <summary>
    /// Destroyer-length ships use the larger clip. The coroutine waits for the clip's full length
    /// and then stops the animation.
    /// </summary>
    public IEnumerator PlaySelection1Enlarge()
    {
        if (selected1 == null || selected1.animation == null)
        {
            yield break;
        }

        string animationClip = this.Model.PlayerCraftData.ShipLengthType == ShipLengthType.Destroyer ? "SelectionSelectedLarge" : "SelectionSelected";
        selected1.animation.Play(animationClip);
        yield return new WaitForSeconds(selected1.animation[animationClip].length);
        selected1.animation.Stop();
    }

    public IEnumerator PlaySelection2Enlarge()
    {
        if (selected2 == null || selected2.animation == null)
        {
            yield break;
        }

        string animationClip = this.Model.PlayerCraftData.ShipLengthType == ShipLengthType.Destroyer ? "SelectionSelectedLarge" : "SelectionSelected";

        selected2.animation.Play(animationClip);
        yield return new WaitForSeconds(selected2.animation[animationClip].length);
        selected2.animation.Stop();
    }
    
    public void PlaySelection1()
    {
        if (selected1 == null || selected1.animation == null)
        {
            return;
        }
        
        selected1.animation.Play();
    }

    public void PlaySelection2()
    {
        if (selected2 == null || selected2.animation == null)
        {
            return;
        }

        selected2.animation.Play();
    }

    public void StopAnimation1()
    {
        if (selected1 != null && selected1.animation != null)
        {
            selected1.animation.Stop();
            selected1.transform.localScale = selected1Size;
        }
    }

    public void StopAnimation2()
    {
        if (selected2 != null && selected2.animation != null)
        {
            selected2.animation.Stop();
            selected2.transform.localScale = selected2Size;
        }
    }

    /// <summary>
    /// The two candidate directions lie 27.5 degrees either side of the turret's right axis,
    /// rotated about z. The gun starts on the one closer to the enemy and sweeps toward the other.
    /// For example, an enemy 10 degrees toward the angle1 side gives 17.5 against 37.5, so the gun
    /// starts at angle1 and ends at angle2, 55 degrees away.
    /// </summary>
    private void OnCIWSAboutToFire(IPlayerWeapon weapon, IEnemy enemy)
    {
        var turret = weapon == Model.Weapon1 ? turret1 : turret2;
        if (turret == null) return;
        var ciwsObject = weapon.WeaponType == WeaponType.ClosdeInWeaponSystem ? ciws : fiftyCal;
        if (ciwsObject == null) return;

        float rotationAngleDifference = 27.5f;

        var toEnemy = (enemy.Position - weapon.Position).ToVector3();
        ciwsObject.transform.position = turret.transform.position;
        var angle1 = Quaternion.Euler(0, 0, -rotationAngleDifference) * turret.transform.right;
        var angle2 = Quaternion.Euler(0, 0, rotationAngleDifference) * turret.transform.right;
        var angle1D = Vector3.Angle(toEnemy, angle1);
        var angle2d = Vector3.Angle(toEnemy, angle2);
        if (angle1D < angle2d)
        {
            ciwsObject.transform.up = angle1;
            ciwsDestinationAngle = angle2;
        }
        else
        {
            ciwsObject.transform.up = angle2;
            ciwsDestinationAngle = angle1;
        }
        
        if (weapon.WeaponType == WeaponType.ClosdeInWeaponSystem)
        {
            StartCoroutine(FireCIWS(ciwsObject, enemy));
        }
        else
        {
            StartCoroutine(Fire50Cal(ciwsObject, enemy));
        }

    }

    private void OnCIWSFired(IPlayerWeapon weapon, List<IEnemy> enemiesDamaged)
    {

    }

	/// <summary>
	/// Plays the launch sound, then waits 0.346 seconds before emitting and sweeping for one
	/// second. FireCIWS starts at once. Both routines share ciwsFiring and ciwsTarget, so whichever
	/// burst ends first clears them. A null result from GetEnemy leaves the particles emitting but
	/// no sweep.
	/// </summary>
	IEnumerator Fire50Cal(GameObject gun, IEnemy enemy)
	{
		AudioHelper.Play50CalLaunch(gun.transform.position);
		
		ParticleEmitter particle = gun.particleEmitter;
		if(particle == null)
		{
			yield break;
		}
		float duration = 0.346f;
		yield return new WaitForSeconds(duration);
		
		ciwsTarget = this.gameWorld.GetEnemy(enemy);
		ciwsFiring = true;

        currentCIWSForward = gun.transform.up;
		particle.emit = true;
		yield return new WaitForSeconds(1.0f);
		
		ciwsTarget = null;
		ciwsFiring = false;
		particle.emit = false;
		
	}

    IEnumerator FireCIWS(GameObject gun, IEnemy enemy)
    {
        gameWorld.audioHelper.PlayCIWSFire(gun.transform.position);
        ParticleEmitter particle = gun.particleEmitter;
        if (particle == null)
        {
            yield break;
        }

        ciwsTarget = this.gameWorld.GetEnemy(enemy);

        ciwsFiring = true;

        particle.emit = true;
        currentCIWSForward = gun.transform.up;
        yield return new WaitForSeconds(1.0f);
		
		ciwsTarget = null;
        ciwsFiring = false;
        particle.emit = false;

    }
    
    
    
    internal IPlayerWeapon GetWeapon1()
    {
        return Model.Weapon1;
    }

    internal IPlayerWeapon GetWeapon2()
    {
        return Model.Weapon2;
    }
	
	private int electricityCount = 0;
	private void HitByEMP()
	{
		StartCoroutine(HitByEmpRoutine());
	}
	/// <summary>
	/// Each hit takes a new counter value. For example, hits at t = 0 and t = 3 take 1 and 2; at t
	/// = 5 the first routine sees 1 ≠ 2 and leaves the effect on, and at t = 8 the second turns it
	/// off.
	/// </summary>
	IEnumerator HitByEmpRoutine()
	{
		electricity.active = true;
		int empCount = ++electricityCount;
		yield return new WaitForSeconds(5.0f);
		// A later hit has raised electricityCount, so this older routine leaves the effect running
		// for that hit.
		if(empCount == electricityCount)
		{
			electricity.active = false;
		}
	}

	/// <summary>
	/// Returns this frame's position unchanged, so the ship is drawn with no smoothing between
	/// frames.
	/// </summary>
	protected override Vector2 GetLerpedPosition(Vector2 lastFrame, Vector2 thisFrame)
	{
	    return thisFrame;
	}

    /// <summary>
    /// Model.Bounds is treated as a full size, so the box runs from the centre minus half the
    /// bounds to the centre plus half.
    /// </summary>
    private void DrawDebug()
    {
        Vector3 min = (Model.Position - Model.Bounds * 0.5f).ToVector3Pos();
        Vector3 max = (Model.Position + Model.Bounds * 0.5f).ToVector3Pos();
        DebugRender.DrawAABB(min, max);
    }
    
    /// <summary>
    /// Draws the model's bounds as a red wire cube in the editor, and skips drawing until a model
    /// is assigned.
    /// </summary>
    void OnDrawGizmos() 
    {
        if (Model == null)
            return;
        
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(Model.Position.ToVector3Pos(), Model.Bounds.ToVector3());
    }
}

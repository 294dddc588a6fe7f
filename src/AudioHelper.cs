/*
 * Plays in-game sounds by creating a separate GameObject with an AudioSource for each clip,
 * usually picking a random clip from lists on an InGameAudio prefab that Start loads. Each playing
 * source is tracked in one of several static category lists. NumSounds sums those lists, so
 * optional "secondary" sounds are skipped once the quality-based cap is reached, and on lower
 * quality settings Update trims each category down to its newest few sounds. Female voice lines
 * and CIWS fire start ducking: the other categories and the music ramp to half volume for the
 * length of the triggering clip, and sounds started during that time begin at half volume. The
 * lists, the clip library and the ducking state are static, so all instances share them, and the
 * static play methods depend on Start having assigned inGameAudio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioHelper : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of both the duck and unduck volume ramps and of the fade-out given to
    /// trimmed sounds.
    /// </summary>
    private const float duckTime = 0.1f;
    /// <summary>
    /// Multiplier used while ducking: a source at 0.8 drops to 0.4, and new sounds in ducked
    /// categories start at half their usual volume.
    /// </summary>
    private const float duckVolume = 0.5f;
    /// <summary>
    /// Music sources. They are ducked with everything else and, while no ducking is active,
    /// UpdateMusicFade moves them between 0.75 and 1.
    /// </summary>
    public List<AudioSource> Music;
    public GameObject ciwsLaunchSource;

    /// <summary>
    /// Which sound caused the current ducking. It decides which category keeps full volume while
    /// everything else is lowered.
    /// </summary>
    private enum DuckingType
    {
        None,
        CIWS,
        FemaleVoice
    }

    /// <summary>
    /// Normal plays at volume and pitch 1. InGame3D only adds random volume and pitch variation
    /// through GetVolume and GetPitch. Every other source setting is the same for both.
    /// </summary>
    private enum SoundType
    {
        Normal,
        InGame3D
    }

    #region Fields

    /// <summary>
    /// Per-category lists of live sources. PlayAudio appends new sources to the end, so index 0 is
    /// the oldest, and FadeOutOldSounds relies on that order.
    /// </summary>
    private static List<AudioSource> gunShots = new List<AudioSource>();
    private static List<AudioSource> missileShots = new List<AudioSource>();
    private static List<AudioSource> enemyWeaponShots = new List<AudioSource>();
    private static List<AudioSource> explosions = new List<AudioSource>();

    /// <summary>
    /// Female voice-over. Several play methods do nothing while this list is non-empty, so those
    /// lines never overlap one another.
    /// </summary>
    private static List<AudioSource> voiceOverFemale = new List<AudioSource>();
    private static List<AudioSource> voiceOverHarrier = new List<AudioSource>();
    private static List<AudioSource> voiceOverHeli = new List<AudioSource>();
    /// <summary>
    /// Dialogue sources are neither counted by NumSounds nor ducked by DoDucking.
    /// </summary>
    private static List<AudioSource> dialogue = new List<AudioSource>();

    /// <summary>
    /// CIWS sources are also left out of NumSounds, so CIWS fire never uses up the secondary-sound
    /// budget.
    /// </summary>
    private static List<AudioSource> ciws = new List<AudioSource>();
    private static List<AudioSource> enemyAppears = new List<AudioSource>();
    private static List<AudioSource> radioChatter = new List<AudioSource>();
    private static List<AudioSource> gunSelect = new List<AudioSource>();
    private static List<AudioSource> jetScreamCrash = new List<AudioSource>();

    /// <summary>
    /// Clip library that Start loads from Resources. Every play method reads its clips from here,
    /// so nothing can play before Start has run.
    /// </summary>
    private static InGameAudio inGameAudio;
    /// <summary>
    /// Limit on NumSounds set by quality level in Start: 5 on low, 10 on medium, 20 otherwise.
    /// </summary>
    private static int maxAudioSounds;
    /// <summary>
    /// Per-instance guards that stop a "no ammo" voice line from being queued again while it is
    /// still playing.
    /// </summary>
    private bool noSecondaryAmmoPlaying;
    private bool noAmmoPlaying;
    /// <summary>
    /// True for the whole of PlayAlarmInternal. It adds one to NumSounds because the alarm source
    /// itself is not put in any list.
    /// </summary>
    private static bool alarmPlaying;

    private GameWorldView gameWorld;

    /// <summary>
    /// Set by DoDucking and read by GetDuckingMultiplier, so sounds created during a duck start at
    /// duckVolume.
    /// </summary>
    private static bool duckingOn;
    /// <summary>
    /// None when no ducking is active. UpdateMusicFade leaves the music alone while this holds any
    /// other value.
    /// </summary>
    private static DuckingType currentDuckingType;

    #endregion

    #region Helper Methods

    /// <summary>
    /// Gate for optional sounds. With the low-quality cap of 5 and five tracked sources, NumSounds
    /// returns 5, so nothing optional plays until a source leaves its list.
    /// </summary>
    private static bool CanSecondaryAudioPlay()
    {
        return NumSounds() < maxAudioSounds;
    }

    public static int NumSounds()
    {
        // Sums the tracked category lists and adds one for a running alarm. The ciws and dialogue
        // lists are not included.
        return gunShots.Count + missileShots.Count + enemyWeaponShots.Count + explosions.Count
               + voiceOverFemale.Count + voiceOverHarrier.Count + voiceOverHeli.Count
               + enemyAppears.Count + (alarmPlaying ? 1 : 0) + radioChatter.Count + gunSelect.Count + jetScreamCrash.Count;
    }

    #endregion

    #region MonoBehaviour

    // Use this for initialization
    private void Start()
    {
        // Cached here, but UpdateMusicFade reads it again every frame.
        gameWorld = GameWorldView.GameWorldStatic;

        // All three branches load the same prefab; only the sound cap differs between them.
        if (QualityHelper.IsLowQuality())
        {
            inGameAudio = (Resources.Load("Audio/InGameAudio") as GameObject).GetComponent<InGameAudio>();

            maxAudioSounds = 5;
        }

        else if (QualityHelper.IsMediumQuality())
        {
            maxAudioSounds = 10;
            inGameAudio = (Resources.Load("Audio/InGameAudio") as GameObject).GetComponent<InGameAudio>();
        }
        else
        {
            maxAudioSounds = 20;
            inGameAudio = (Resources.Load("Audio/InGameAudio") as GameObject).GetComponent<InGameAudio>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        UpdateFadeOut();
        UpdateMusicFade();
    }

    private void UpdateMusicFade()
    {
        // Read again each frame, so a world that appears or changes after Start is picked up.
        gameWorld = GameWorldView.GameWorldStatic;

        if (gameWorld == null || gameWorld.GameOver)
        {
            return;
        }

        // While ducking, the DoDucking coroutines control the music volume. Changing it here at
        // the same time would fight their ramp.
        if (currentDuckingType != DuckingType.None)
        {
            return;
        }

        var numEnemies = gameWorld.World.WorldObjects.NumEnemies;
        var anyEnemiesRemaining = numEnemies > 0;
        // Music sits lower while any enemy is left and goes back to full volume once none remain.
        float targetVolume = anyEnemiesRemaining ? 0.75f : 1f;

        foreach (var source in Music)
        {
            // MoveTowards changes the volume by at most 2.5 per second, so going from 1 to 0.75
            // takes 0.1 seconds.
            source.volume = Mathf.MoveTowards(source.volume, targetVolume, Time.deltaTime * 2.5f);
        }
    }

    private void UpdateFadeOut()
    {
        // High quality never trims. Low keeps 1 sound in most categories and medium keeps 3, while
        // gun shots are held to 2 and gun-select sounds to 1 on both.
        if (!QualityHelper.IsHighQuality())
        {
            var maxSounds = QualityHelper.IsLowQuality() ? 1 : 3;
            FadeOutOldSounds(missileShots, maxSounds);
            FadeOutOldSounds(gunShots, 2);
            FadeOutOldSounds(enemyWeaponShots, maxSounds);
            FadeOutOldSounds(explosions, maxSounds);
            FadeOutOldSounds(enemyAppears, maxSounds);
            FadeOutOldSounds(gunSelect, 1);
            FadeOutOldSounds(jetScreamCrash, maxSounds);
        }
    }

    /// <summary>
    /// Removes entries from the front of the list, the oldest first, until maxSounds remain. Each
    /// removed source is either faded over duckTime and then destroyed, or destroyed at once when
    /// fadeOut is false. It leaves the list immediately, so NumSounds stops counting it before its
    /// fade ends. Example: 5 entries with maxSounds 2 take three passes at index 0 and leave the
    /// two newest.
    /// </summary>
    private void FadeOutOldSounds(List<AudioSource> sounds, int maxSounds, bool fadeOut = true)
    {
        if (sounds.Count > maxSounds)
        {
            //Some of the sounds will be deleted as we go so the index will always be 0
            for (var i = 0; i < sounds.Count - maxSounds;)
            {
                var audioSource = sounds[i];

                // Under Unity's equality rules a destroyed source compares equal to null, so this
                // also catches sources whose holder was already destroyed.
                if (audioSource == null)
                {
                    // This is if the sound has been deleted somewhere else
                    sounds.Remove(audioSource);
                    // The index is not advanced: the removal moved the next entry into slot 0 and
                    // lowered the loop bound.
                    continue;
                }
                if (fadeOut)
                {
                    StartCoroutine(RemoveAudioSource(audioSource, duckTime));
                }
                else
                {
                    Destroy(audioSource.gameObject);
                }
                // This removal is what moves the loop forward, since i never changes.
                sounds.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// A request for the type that is already active is ignored, and CIWS never replaces
    /// female-voice ducking. A female-voice request does replace CIWS ducking and runs DoDucking
    /// again for the new cause.
    /// </summary>
    private void StartDucking(DuckingType duckingType)
    {
        if (currentDuckingType == duckingType)
        {
            return;
        }
        if (currentDuckingType == DuckingType.FemaleVoice && duckingType == DuckingType.CIWS)
        {
            return;
        }
        currentDuckingType = duckingType;
        DoDucking(duckingType, true);
    }

    /// <summary>
    /// Scheduled with the length of the triggering clip. When it runs, it restores all volumes and
    /// sets the type back to None, whichever type is current at that moment.
    /// </summary>
    private IEnumerator EndDucking(DuckingType duckingType, float time)
    {
        yield return new WaitForSeconds(time);
        DoDucking(duckingType, false);
        currentDuckingType = DuckingType.None;
    }

    /// <summary>
    /// Applies or releases ducking for every category and the music, except the list that belongs
    /// to the cause: female voice-over when FemaleVoice ducks, and CIWS when CIWS ducks.
    /// </summary>
    private void DoDucking(DuckingType duckingType, bool duckIn)
    {
        // Set before the ramps start, so any sound created from now on gets the matching
        // multiplier.
        duckingOn = duckIn;
        DoDucking(gunShots, duckIn);
        DoDucking(missileShots, duckIn);
        DoDucking(enemyWeaponShots, duckIn);
        DoDucking(explosions, duckIn);
        if (duckingType != DuckingType.FemaleVoice)
        {
            DoDucking(voiceOverFemale, duckIn);
        }
        DoDucking(voiceOverHarrier, duckIn);
        DoDucking(voiceOverHeli, duckIn);
        DoDucking(enemyAppears, duckIn);
        DoDucking(radioChatter, duckIn);
        DoDucking(gunSelect, duckIn);
        DoDucking(jetScreamCrash, duckIn);
        DoDucking(Music, duckIn);
        //Do not duck CIWS if they are causing the ducking. The whole point of the CIWS is to surpress other sounds
        if (duckingType != DuckingType.CIWS)
        {
            DoDucking(ciws, duckIn);
        }
    }

    /// <summary>
    /// Starts one ramp coroutine per source, all running on this component.
    /// </summary>
    private void DoDucking(List<AudioSource> sources, bool duckIn)
    {
        foreach (var source in sources)
        {
            StartCoroutine(DoDucking(source, duckIn));
        }
    }

    /// <summary>
    /// Ramps one source over duckTime. Ducking in goes from its current volume to half of it, for
    /// example 0.8 to 0.4. Ducking out goes from duckVolume up to 1, whatever the source's volume
    /// was before it was ducked.
    /// </summary>
    private IEnumerator DoDucking(AudioSource audioSource, bool duckIn)
    {
        //If it previously ducked in, go back to the original volume (1), otherwise use the ducking volume
        var originalVolume = duckIn ? audioSource.volume : duckVolume;
        //If it ducked in beginning, let it go back to the volume its at right now, if not ducking in in order to restore its sound
        var newVolume = !duckIn ? 1 : audioSource.volume * duckVolume;
        var time = duckTime;

        while (time > 0)
        {
            if (audioSource == null)
            {
                yield break;
            }
            time -= Time.deltaTime;
            // time/duckTime falls from 1 toward 0, so the Lerp starts at originalVolume and ends
            // at newVolume. Mathf.Lerp clamps t, so a last step that takes time below zero still
            // lands exactly on newVolume.
            audioSource.volume = Mathf.Lerp(newVolume, originalVolume, time / duckTime);
            // Waits one frame before the next step.
            yield return 0;
        }
        // The source can be destroyed between frames, for example by the Destroy timer PlayAudio
        // set on it.
        if (audioSource == null)
        {
            yield break;
        }
        // Sets the exact target after the loop, so frame timing cannot leave the volume slightly
        // off.
        audioSource.volume = newVolume;
    }

    /// <summary>
    /// Volume factor for a new sound going into the given list. The category that caused the
    /// ducking stays at 1. Every other list, including a null list, gets duckVolume while ducking
    /// is on.
    /// </summary>
    private static float GetDuckingMultiplier(List<AudioSource> list)
    {
        //We don't duck CIWS because CIWS is the cause of the ducking
        if (list == ciws && currentDuckingType == DuckingType.CIWS)
        {
            return 1f;
        }
        if (list == voiceOverFemale && currentDuckingType == DuckingType.FemaleVoice)
        {
            return 1f;
        }
        return duckingOn ? duckVolume : 1f;
    }

    /// <summary>
    /// Fades the source linearly to silence over fadeOutTime, then destroys its holder. Example: a
    /// source starting at 0.6 with a 0.1 s fade is at about 0.3 halfway through.
    /// </summary>
    private IEnumerator RemoveAudioSource(AudioSource audioSource, float fadeOutTime)
    {
        var originalVolume = audioSource.volume;
        var time = fadeOutTime;
        while (time > 0)
        {
            if (audioSource == null)
            {
                yield break;
            }
            time -= Time.deltaTime;
            audioSource.volume = originalVolume * (time / fadeOutTime);
            yield return 0;
        }
        // The holder may already have been destroyed by the timer PlayAudio set.
        if (audioSource == null || audioSource.gameObject == null)
        {
            yield break;
        }
        Destroy(audioSource.gameObject);
    }
    #endregion

    #region Play Methods

    #region Ship

    /// <summary>
    /// These impact sounds share the explosions list and are not checked against the cap.
    /// PlayGenericExplosion is the only explosion method that checks it.
    /// </summary>
    public static AudioSource PlayExplosion(Vector3 position)
    {
        return PlayAudio(inGameAudio.Explosions, position, SoundType.InGame3D, explosions);
    }

    public static AudioSource PlayUnderExplosion(Vector3 position)
    {
        return PlayAudio(inGameAudio.UnderExplosion, position, SoundType.InGame3D, explosions);
    }

    public static AudioSource PlayHitExplosion(Vector3 position)
    {
        return PlayAudio(inGameAudio.HitExplosions, position, SoundType.InGame3D, explosions);
    }

    public static AudioSource PlayMasonryExplosion(Vector3 position)
    {
        return PlayAudio(inGameAudio.MasonryExplosion, position, SoundType.InGame3D, explosions);
    }

    public static AudioSource PlayHitGunImpact(Vector3 position)
    {
        return PlayAudio(inGameAudio.HitGunImpact, position, SoundType.InGame3D, explosions);
    }

    /// <summary>
    /// Parented calls pass Vector3.zero, which PlayAudio turns into the local position, so the
    /// sound sits on the parent and moves with it.
    /// </summary>
    public static AudioSource PlayMissileLaunch(GameObject parent)
    {
        return PlayAudio(inGameAudio.MissileLaunch, Vector3.zero, parent, SoundType.InGame3D, missileShots);
    }

    /// <summary>
    /// Uses the Normal sound type, so unlike the other launch sounds it gets no pitch or volume
    /// variation.
    /// </summary>
    public static AudioSource PlayHarrierFire(Vector3 enemyPos)
    {
        return PlayAudio(inGameAudio.HarrierFire, enemyPos, missileShots);
    }

    public static AudioSource PlayNavalGunShot(Vector3 position)
    {
        return PlayAudio(inGameAudio.ArmidaleNavalGunLaunch, position, SoundType.InGame3D, gunShots);
    }

    public static AudioSource PlayIowaGunShot(Vector3 position)
    {
        return PlayAudio(inGameAudio.IowaNavalGunLaunch, position, SoundType.InGame3D, gunShots);
    }

    /// <summary>
    /// Weapon types other than these three play nothing.
    /// </summary>
    public static void PlayNavalGunShot(GameObject parent, BattleGroupModel.WeaponType weaponType)
    {
        if (weaponType == BattleGroupModel.WeaponType.NavalGun)
        {
            PlayAudio(inGameAudio.ArmidaleNavalGunLaunch, Vector3.zero, parent, SoundType.InGame3D, gunShots);
        }
        else if (weaponType == BattleGroupModel.WeaponType.AutoLoadGun)
        {
            PlayAudio(inGameAudio.TiconderogaNavalGunLaunch, Vector3.zero, parent, SoundType.InGame3D, gunShots);
        }
        else if (weaponType == BattleGroupModel.WeaponType.RapidFireGun)
        {
            PlayAudio(inGameAudio.SeventySixLaunch, Vector3.zero, parent, SoundType.InGame3D, gunShots);
        }
    }

    public static void PlayBombDrop(GameObject parent)
    {
        PlayAudio(inGameAudio.BombDrop, Vector3.zero, parent, SoundType.InGame3D, enemyWeaponShots);
    }

    public static void PlayRocketLaunch(GameObject parent)
    {
        PlayAudio(inGameAudio.RocketLaunch, Vector3.zero, parent, SoundType.InGame3D, enemyWeaponShots);
    }

    public static AudioSource PlayEnemyMissileLaunch(GameObject parent)
    {
        return PlayAudio(inGameAudio.MissileLaunch, Vector3.zero, parent, SoundType.InGame3D, enemyWeaponShots);
    }

    /// <summary>
    /// Skipped entirely once the cap is reached. The sound goes into gunSelect, which Update trims
    /// to one entry below high quality.
    /// </summary>
    public void PlayNoAmmo(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.NoAmmo, position, gunSelect);
    }

    public void PlayNoSecondaryAmmunitionVO()
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        StartCoroutine(PlayNoSecondaryAmmoVO());
    }

    /// <summary>
    /// The flag blocks another copy until this one has played for its full clip length.
    /// </summary>
    private IEnumerator PlayNoSecondaryAmmoVO()
    {
        if (noSecondaryAmmoPlaying)
        {
            yield break;
        }
        noSecondaryAmmoPlaying = true;
        var source = PlayAudio(inGameAudio.NoAmmoSecondary, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            yield break;
        }
        // The flag is cleared only after the clip has run its full length.
        yield return new WaitForSeconds(source.clip.length);
        noSecondaryAmmoPlaying = false;
    }

    public static void PlayCIWSSelect(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.CIWSSelect, position, gunSelect);
    }

    public static void PlayMissileSelect(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.MissileSelect, position, gunSelect);
    }

    public static void PlayGunSelect(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.GunSelect, position, gunSelect);
    }

    public static AudioSource Play50CalLaunch(Vector3 position)
    {
        return PlayAudio(inGameAudio.FiftyCalLaunch, position, SoundType.InGame3D, gunShots);
    }

    /// <summary>
    /// StartDucking runs before PlayAudio, so GetDuckingMultiplier already sees CIWS as the cause
    /// and plays this shot at full volume. Each shot schedules its own EndDucking using its clip
    /// length.
    /// </summary>
    public AudioSource PlayCIWSFire(Vector3 position)
    {
        StartDucking(DuckingType.CIWS);
        var source = PlayAudio(inGameAudio.CIWSFire, position, ciws);
        if (source != null)
        {
            StartCoroutine(EndDucking(DuckingType.CIWS, source.clip.length));
        }
        return source;
    }

    public void PlayNoAmmunitionVO()
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        StartCoroutine(PlayNoAmmoVO());
    }

    /// <summary>
    /// Same guard as PlayNoSecondaryAmmoVO, and it also ducks other sounds for the length of the
    /// line.
    /// </summary>
    private IEnumerator PlayNoAmmoVO()
    {
        if (noAmmoPlaying)
        {
            yield break;
        }
        noAmmoPlaying = true;
        var source = PlayAudio(inGameAudio.NoAmmunitionVO, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            yield break;
        }
        // Ducking starts after PlayAudio, so the line's own starting volume reflects any ducking
        // already active, for example half volume during CIWS ducking.
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
        yield return new WaitForSeconds(source.clip.length);
        noAmmoPlaying = false;
    }

    public static void PlayJetAppears(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.JetAppears, Vector3.zero, parent, enemyAppears);
    }

    /// <summary>
    /// Unlike the other female voice lines, this one does not duck other sounds.
    /// </summary>
    public AudioSource PlayEnemiesDetected()
    {
        return PlayAudio(inGameAudio.VOContactsDetected, Vector3.zero, voiceOverFemale);
    }

    /// <summary>
    /// Nothing checks voiceOverFemale here, so this can overlap another female line. It then ducks
    /// everything except that list for the clip's length.
    /// </summary>
    public AudioSource Play50PercentComplete()
    {
        var source = PlayAudio(inGameAudio.VO50Percent, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return null;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
        return source;
    }

    public AudioSource PlayFinalEnemies()
    {
        var source = PlayAudio(inGameAudio.VOFinalEnemies, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return null;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
        return source;
    }

    public AudioSource PlayRTB()
    {
        var source = PlayAudio(inGameAudio.VORTB, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return null;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
        return source;
    }

    public static void PlayJetBreakup(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.JetBreakups, position, jetScreamCrash);
    }

    public static AudioSource PlayJetCrashes(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.JetCrashes, Vector3.zero, parent, jetScreamCrash);
    }

    public static void PlayRocketAppears(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.EnemyRocketAppears, Vector3.zero, parent, enemyAppears);
    }

    public static AudioSource PlayRocketDeflects(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.EnemyRocketDeflects, Vector3.zero, parent, jetScreamCrash);
    }

    public static AudioSource PlayGenericExplosion(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.GenericExplosions, position, explosions);
    }
    public static void PlayWarningBeep(Vector3 position)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.WarningBeep, position, gunSelect);
    }

    public static AudioSource PlayRadioChatterFX()
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.RadioChatterFX, Vector3.zero, radioChatter);
    }
    public static AudioSource PlayRadioChatterPhrase()
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.RadioChatterPhrases, Vector3.zero, radioChatter);
    }
    /// <summary>
    /// Loads the clip from Resources by name on every call and returns null when no clip is found.
    /// Dialogue sources do not count toward the cap.
    /// </summary>
    public static AudioSource PlayVODialogue(string filename)
    {
        var path = "Audio/Clips/" + filename;
        var clip = Resources.Load(path) as AudioClip;
        if (clip == null)
        {
            return null;
        }
        return PlayAudio(clip, Vector3.zero, dialogue);
    }

    /// <summary>
    /// Works like PlayVODialogue but loads from the patrols folder.
    /// </summary>
    internal static AudioSource PlayPatrolVODialogue(string filename)
    {
        var path = "Audio/Patrols/" + filename;
        var clip = Resources.Load(path) as AudioClip;
        if (clip == null)
        {
            return null;
        }
        return PlayAudio(clip, Vector3.zero, dialogue);
    }
    #endregion

    #region NonShip

    public static AudioSource PlayReload()
    {
        return PlayAudio(inGameAudio.ReloadComplete, Vector3.zero,  gunSelect);
    }

    /// <summary>
    /// Returns null while any Harrier voice line is playing, so those lines never overlap.
    /// </summary>
    public static AudioSource PlayHarrierReady()
    {
        if (voiceOverHarrier.Count > 0)
        {
            return null;
        }
        return PlayAudio(inGameAudio.HarrierReady, Vector3.zero, voiceOverHarrier);
    }

    /// <summary>
    /// Looping with no list, so it is not tracked, not capped and not destroyed by PlayAudio. The
    /// caller must stop or destroy the returned source.
    /// </summary>
    public static AudioSource PlayScoreScreenMusic()
    {
        return PlayAudio(inGameAudio.ScoreScreenMusic, Vector3.zero, null, true);
    }

    public static AudioSource PlayScoreScreenIntro()
    {
        return PlayAudio(inGameAudio.ScoreScreenIntroHit, Vector3.zero, null);
    }

    public static AudioSource PlayScoreScreenScoreLoop()
    {
        return PlayAudio(inGameAudio.ScoreScreenScoreLoop, Vector3.zero, null, true);
    }

    public static AudioSource PlayScoreScreenScoreLowerLoop()
    {
        return PlayAudio(inGameAudio.SocreScreenScoreLowerLoop, Vector3.zero, null, true);
    }

    public static AudioSource PlayScoreScreenStar2()
    {
        return PlayAudio(inGameAudio.ScoreScreenScoreStar2, Vector3.zero, null);
    }

    public static AudioSource PlayScoreScreenStar3()
    {
        return PlayAudio(inGameAudio.ScoreScreenScoreStar3, Vector3.zero, null);
    }
    #endregion

    #region Enemies

    public static AudioSource PlayLynxDepthCharge(Vector3 enemyPos)
    {
        return PlayAudio(inGameAudio.LynxDepthCharge, enemyPos, missileShots);
    }

    public static AudioSource PlayEnemyTorpedoLaunch(GameObject parent)
    {
        return PlayAudio(inGameAudio.TorpedoLaunch, Vector3.zero, parent, SoundType.InGame3D, missileShots);
    }

    public static AudioSource PlayHarrierTakeoff()
    {
        return PlayAudio(inGameAudio.HarrierTakeoff, Vector3.zero, missileShots);
    }

    public static AudioSource PlayHeliTakeoff()
    {
        return PlayAudio(inGameAudio.HeliTakeoff, Vector3.zero, missileShots);
    }

    public static void PlayEnemyHeliAppears(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.EnemyHeliAppears, Vector3.zero, parent, enemyAppears);
    }

    /// <summary>
    /// Harrier and helicopter voice lines each need a free slot under the cap and an empty list of
    /// their own type.
    /// </summary>
    public static void PlayHarrierTakeoffVO()
    {
        if (!CanSecondaryAudioPlay() || voiceOverHarrier.Count > 0)
        {
            return;
        }
        PlayAudio(inGameAudio.HarrierTakeoffVO, Vector3.zero, voiceOverHarrier);
    }

    public static void PlayHarrierSelectedVO(Vector3 position)
    {
        if (!CanSecondaryAudioPlay() || voiceOverHarrier.Count > 0)
        {
            return;
        }
        PlayAudio(inGameAudio.HarrierJetSelected, position, voiceOverHarrier);
    }

    public static void PlayHeliAvailableVO()
    {
        if (!CanSecondaryAudioPlay() || voiceOverHeli.Count > 0)
        {
            return;
        }
        PlayAudio(inGameAudio.HeliAvailableVO, Vector3.zero, voiceOverHeli);
    }

    public static void PlayHeliSelectedVO(Vector3 position)
    {
        if (!CanSecondaryAudioPlay() || voiceOverHeli.Count > 0)
        {
            return;
        }
        PlayAudio(inGameAudio.HeliSelected, position, voiceOverHeli);
    }

    public static void PlayHeliTakeOffVO()
    {
        if (!CanSecondaryAudioPlay() || voiceOverHeli.Count > 0)
        {
            return;
        }
        PlayAudio(inGameAudio.HeliTakeoffVO, Vector3.zero, voiceOverHeli);
    }

    /// <summary>
    /// Plays only when no female voice-over is tracked, then ducks everything else for the clip's
    /// length.
    /// </summary>
    public void PlayVOFlagshipCritical()
    {
        if (voiceOverFemale.Count > 0)
        {
            return;
        }
        var source = PlayAudio(inGameAudio.VOFlagshipCritical, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
    }

    public void PlayVOSecondaryCritical()
    {
        if (voiceOverFemale.Count > 0)
        {
            return;
        }
        var source = PlayAudio(inGameAudio.VODamageCritical, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
    }

    public void PlayVOSecondaryReloading()
    {
        if (voiceOverFemale.Count > 0)
        {
            return;
        }
        var source = PlayAudio(inGameAudio.VOSecondaryReloading, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
    }

    public void PlayVOProtectFriendlies()
    {
        if (voiceOverFemale.Count > 0)
        {
            return;
        }
        var source = PlayAudio(inGameAudio.VOProtectFriendlies, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
    }

    public void PlayVOAbandonShip()
    {
        if (voiceOverFemale.Count > 0)
        {
            return;
        }
        var source = PlayAudio(inGameAudio.VOAbandonShip, Vector3.zero, voiceOverFemale);
        if (source == null)
        {
            return;
        }
        StartDucking(DuckingType.FemaleVoice);
        StartCoroutine(EndDucking(DuckingType.FemaleVoice, source.clip.length));
    }

    public static void PlaySuicideRaftAppear(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        PlayAudio(inGameAudio.SuicideRaftEngine, Vector3.zero, parent, enemyAppears);
    }

    public static AudioSource PlaySuicideRaftScream(GameObject parent)
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.SuicideRaftScream, Vector3.zero, parent, enemyAppears);
    }

    public static AudioSource PlayPing()
    {
        if (!CanSecondaryAudioPlay())
        {
            return null;
        }
        return PlayAudio(inGameAudio.Ping, Vector3.zero, enemyAppears);
    }
    #endregion

    #region Awards

    /// <summary>
    /// Loops and is not tracked, so stopping it is up to the caller.
    /// </summary>
    public static AudioSource PlayShipSinkingAlarm()
    {
        return PlayAudio(inGameAudio.ShipSinkingAlarm, Vector3.zero, null, true);
    }

    public static AudioSource PlayAbilityActivated()
    {
        return PlayAudio(inGameAudio.AbilityActivated, Vector3.zero, null, false);
    }

    public static AudioSource PlayVOAutoLoad()
    {
        return PlayAudio(inGameAudio.VOAutoLoadActivated, Vector3.zero, null, false);
    }

    public static AudioSource PlayVODamageControl()
    {
        return PlayAudio(inGameAudio.VODamageControlActivated, Vector3.zero, null, false);
    }

    public static AudioSource PlayVODoubleDamage()
    {
        return PlayAudio(inGameAudio.VODoubleDamageActivated, Vector3.zero, null, false);
    }

    public static AudioSource PlayVODualFire()
    {
        return PlayAudio(inGameAudio.VODualFireActivated, Vector3.zero, null, false);
    }

    public static AudioSource PlayVOECM()
    {
        return PlayAudio(inGameAudio.VOECMActivated, Vector3.zero, null, false);
    }

    public static AudioSource PlayVONoDamage()
    {
        return PlayAudio(inGameAudio.VONoDamageActivated, Vector3.zero, null, false);
    }

    /// <summary>
    /// The cap is checked here. The coroutine then holds alarmPlaying, which itself counts toward
    /// the cap.
    /// </summary>
    public void PlayAlarm(GameObject gameObject)
    {
        if (!CanSecondaryAudioPlay())
        {
            return;
        }
        StartCoroutine(PlayAlarmInternal(gameObject));
    }

    /// <summary>
    /// alarmPlaying is static, so only one alarm sequence runs at a time across all instances.
    /// </summary>
    private IEnumerator PlayAlarmInternal(GameObject gameObject)
    {
        if (alarmPlaying)
        {
            yield break;
        }
        alarmPlaying = true;

        // Random start delay of 0.25 to 0.5 seconds.
        yield return new WaitForSeconds(Random.Range(.25f, .5f));

        // The integer Random.Range leaves out its maximum, so this gives 3, 4 or 5 repeats.
        var alarmRepeats = Random.Range(3, 6);
        // With more than one repeat, PlayAudio loops the clip and destroys it after clip length
        // times repeats.
        var source = PlayAudio(inGameAudio.Alarms, Vector3.zero, gameObject, alarmRepeats, null);
        if (source == null)
        {
            alarmPlaying = false;
            yield break;
        }

        // Example: a 2 s clip with 4 repeats gives 8 s.
        var length = source.clip.length * alarmRepeats;
        var timeUntilScreams = Random.Range(0f, 1f);

        yield return new WaitForSeconds(timeUntilScreams);

        // Screams go into no list and are not checked against the cap.
        PlayAudio(inGameAudio.Screams, Vector3.zero, gameObject, null);


        // Continuing the example: screams at 0.4 s leave 7.6 s to wait, so the flag clears when
        // the alarm's playing time ends.
        yield return new WaitForSeconds(length - timeUntilScreams);

        alarmPlaying = false;
    }
    #endregion

    #region Audio Helper Methods

    /// <summary>
    /// Adds the source to the list and removes it again once its clip length has passed.
    /// </summary>
    private IEnumerator RemoveOnceFinished(AudioSource source, List<AudioSource> list)
    {
        list.Add(source);
        yield return new WaitForSeconds(source.clip.length);
        list.Remove(source);
    }

    /// <summary>
    /// The overloads below fill in defaults and pass everything to the full PlayAudio. The versions
    /// taking a list of clips return null for a null or empty list.
    /// </summary>
    private static AudioSource PlayAudio(List<AudioClip> list, Vector3 position, SoundType soundType, List<AudioSource> playingList)
    {
        return PlayAudio(list, position, null, soundType, playingList);
    }

    private static AudioSource PlayAudio(List<AudioClip> list, Vector3 position, List<AudioSource> playingList)
    {
        return PlayAudio(list, position, null, playingList);
    }

    private static AudioSource PlayAudio(List<AudioClip> list, Vector3 position, GameObject parent, SoundType soundType, List<AudioSource> playingList)
    {
        if (list == null || list.Count == 0)
        {
            return null;
        }
        // The integer Random.Range leaves out its maximum, so every index from 0 to Count - 1 can
        // be picked, each with equal chance.
        var clip = list[Random.Range(0, list.Count)];
        return PlayAudio(clip, position, parent, soundType, 1, playingList, false);
    }

    private static AudioSource PlayAudio(List<AudioClip> list, Vector3 position, GameObject parent, List<AudioSource> playingList)
    {
        if (list == null || list.Count == 0)
        {
            return null;
        }
        var clip = list[Random.Range(0, list.Count)];
        return PlayAudio(clip, position, parent, SoundType.Normal, 1, playingList, false);
    }

    private static AudioSource PlayAudio(AudioClip clip, Vector3 position, List<AudioSource> playingList)
    {
        return PlayAudio(clip, position, null, SoundType.Normal, 1, playingList, false);
    }

    private static AudioSource PlayAudio(AudioClip clip, Vector3 position, List<AudioSource> playingList, bool loop)
    {
        return PlayAudio(clip, position, null, SoundType.Normal, 1, playingList, loop);
    }

    /// <summary>
    /// The only overload that takes a repeat count, used by the alarm. It is an instance method.
    /// </summary>
    private AudioSource PlayAudio(List<AudioClip> list, Vector3 position, GameObject parent, int numTimes,
                                  List<AudioSource> playingList)
    {
        if (list == null || list.Count == 0)
        {
            return null;
        }
        var clip = list[Random.Range(0, list.Count)];
        return PlayAudio(clip, position, parent, SoundType.Normal, numTimes, playingList, false);
    }

    /// <summary>
    /// Returns null for a null clip. Otherwise it builds a new holder object for this one sound,
    /// sets up and starts the source, and optionally tracks it in playingList and attaches it to
    /// parent.
    /// </summary>
    private static AudioSource PlayAudio(AudioClip clip, Vector3 position, GameObject parent, SoundType soundType,
                                         int numTimes, List<AudioSource> playingList, bool loop)
    {
        if (clip == null)
        {
            return null;
        }
        var holder = new GameObject("One shot audio!");
        holder.transform.position = position;
        var source = holder.AddComponent<AudioSource>();
        source.clip = clip;
        // The ducking factor is applied only at creation. Later changes reach this source only
        // through DoDucking ramps.
        var volumeMod = GetDuckingMultiplier(playingList);
        source.volume = GetVolume(soundType) * volumeMod;
        source.pitch = GetPitch(soundType);
        source.maxDistance = 2000f;
        // With linear rolloff the volume falls to silence at maxDistance, 2000 units away.
        source.rolloffMode = AudioRolloffMode.Linear;
        source.panLevel = 0.6f;
        source.dopplerLevel = 0f;
        //If we are going to loop the sound more than once OR if we are going to play the sound forever (both should specify loop)
        source.loop = numTimes > 1 || loop;
        source.Play();
        // Looped sounds are never destroyed here. A sound repeated numTimes loops and is cut off
        // by this timer after its last play, for example 3 × 2 s = 6 s.
        if (!loop)
        {
            //If this is not looped, delete the sound after its time has passed
            Destroy(holder, clip.length * numTimes);
        }
        if (playingList != null)
        {
            playingList.Add(source);
            // Hands the source and its list to a RemoveFromListOnDeath component on the same
            // holder.
            var removeComponent = holder.AddComponent<RemoveFromListOnDeath>();
            removeComponent.SetList(source, playingList);
        }
        if (parent != null)
        {
            // Parenting happens after the world position was set, so position is applied again as
            // a local offset from the parent.
            holder.transform.parent = parent.transform;
            holder.transform.localPosition = position;
        }
        return source;
    }

    /// <summary>
    /// InGame3D gets a random pitch between 0.9 and 1.1.
    /// </summary>
    private static float GetPitch(SoundType soundType)
    {
        if (soundType == SoundType.Normal)
        {
            return 1;
        }

        return UnityEngine.Random.Range(.9f, 1.1f);
    }
    /// <summary>
    /// InGame3D gets a random volume between 0.8 and 1. Combined with ducking, a ducked InGame3D
    /// sound starts between 0.4 and 0.5.
    /// </summary>
    private static float GetVolume(SoundType soundType)
    {
        if (soundType == SoundType.Normal)
        {
            return 1;
        }

        return UnityEngine.Random.Range(.8f, 1f);
    }

    #endregion
    #endregion
}

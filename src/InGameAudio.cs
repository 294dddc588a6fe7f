/*
 * A component with no behaviour of its own that only holds clip references assigned on the prefab
 * in the editor, each field public so Unity serializes it. Unity stores these values by field
 * name, so renaming a field drops what was assigned to it. Changing a List field to a single
 * AudioClip, or the other way round, loses its clips as well.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The in-game sound clips, on the prefab loaded from Resources "Audio/InGameAudio". A list holds
/// the variants of one sound; AudioHelper picks one at random.
/// </summary>
public class InGameAudio : MonoBehaviour
{
    public List<AudioClip> Explosions;
    public List<AudioClip> UnderExplosion;
    public List<AudioClip> HitExplosions;
    public List<AudioClip> MasonryExplosion;
    public List<AudioClip> HitGunImpact;
    public List<AudioClip> MissileLaunch;
    public List<AudioClip> HarrierFire;
    public List<AudioClip> ArmidaleNavalGunLaunch;
    public List<AudioClip> IowaNavalGunLaunch;
    public List<AudioClip> TiconderogaNavalGunLaunch;
    public List<AudioClip> SeventySixLaunch;
    public List<AudioClip> BombDrop;
    public List<AudioClip> RocketLaunch;
    public List<AudioClip> NoAmmo;
    public List<AudioClip> NoAmmoSecondary;
    public List<AudioClip> CIWSSelect;
    public List<AudioClip> MissileSelect;
    public List<AudioClip> GunSelect;
    public List<AudioClip> FiftyCalLaunch;
    public List<AudioClip> CIWSFire;
    public List<AudioClip> NoAmmunitionVO;
    public List<AudioClip> JetAppears;
    public List<AudioClip> VOContactsDetected;
    public List<AudioClip> VO50Percent;
    public List<AudioClip> VOFinalEnemies;
    public List<AudioClip> VORTB;
    public List<AudioClip> JetBreakups;
    public List<AudioClip> JetCrashes;
    public List<AudioClip> EnemyRocketAppears;
    public List<AudioClip> EnemyRocketDeflects;
    public List<AudioClip> GenericExplosions;
    public List<AudioClip> WarningBeep;
    public List<AudioClip> RadioChatterFX;
    public List<AudioClip> RadioChatterPhrases;
    public List<AudioClip> ReloadComplete;
    public List<AudioClip> HarrierReady;
    /// <summary>
    /// This is the first field that is a single clip rather than a list, so its sound has one take
    /// and nothing to choose at random.
    /// </summary>
    public AudioClip ScoreScreenMusic;
    public List<AudioClip> ScoreScreenIntroHit;
    /// <summary>
    /// Both score loops are single clips too. Their names stand as written, since each name is also
    /// the key under which the prefab stores its clip.
    /// </summary>
    public AudioClip ScoreScreenScoreLoop;
    public AudioClip SocreScreenScoreLowerLoop;
    public List<AudioClip> ScoreScreenScoreStar2;
    public List<AudioClip> ScoreScreenScoreStar3;
    public List<AudioClip> LynxDepthCharge;
    public List<AudioClip> TorpedoLaunch;
    public List<AudioClip> HarrierTakeoff;
    public List<AudioClip> HeliTakeoff;
    public List<AudioClip> EnemyHeliAppears;
    public List<AudioClip> HarrierTakeoffVO;
    public List<AudioClip> HarrierJetSelected;
    public List<AudioClip> HeliAvailableVO;
    public List<AudioClip> HeliSelected;
    public List<AudioClip> HeliTakeoffVO;
    public List<AudioClip> VOFlagshipCritical;
    public List<AudioClip> VODamageCritical;
    public List<AudioClip> VOSecondaryReloading;
    public List<AudioClip> VOProtectFriendlies;
    public List<AudioClip> VOAbandonShip;
    public List<AudioClip> SuicideRaftEngine;
    public List<AudioClip> SuicideRaftScream;
    public List<AudioClip> Ping;
    /// <summary>
    /// From here to VONoDamageActivated every field holds one clip; the list pattern picks up again
    /// with Alarms and Screams.
    /// </summary>
    public AudioClip ShipSinkingAlarm;
    public AudioClip AbilityActivated;
    public AudioClip VOAutoLoadActivated;
    public AudioClip VODamageControlActivated;
    public AudioClip VODoubleDamageActivated;
    public AudioClip VODualFireActivated;
    public AudioClip VOECMActivated;
    public AudioClip VONoDamageActivated;
    public List<AudioClip> Alarms;
    public List<AudioClip> Screams;
}

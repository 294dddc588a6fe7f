/// <summary>
/// Enumerates main-menu sound clips, which ship select buttons pass to
/// MainMenuAudioHelper.PlayClip.
/// </summary>
public enum MainMenuClip
{
    None,
    AboutEnter,
    GenericExit,
    GenericTap,
    Intro,
    LoadingText,
    MapEnter,
    MapExit,
    MedalsEnter,
    MoreContentEnter,
    ShipEnter,
    ShipExit,
    ShipPrimarySelect,
    ShipSecondarySelect,
    ShipSelectOk,
    Start
}

/// <summary>
/// Enumerates the roles an OK button on the ship info screen can take.
/// </summary>
public enum ShipInfoOkButtonType
{
    Unlock,
    Ok,
    Purchase,
    Back
}

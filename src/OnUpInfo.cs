/// <summary>
/// Argument of the OnUp message, sent to the mover of a press when it is released.
/// </summary>
public class OnUpInfo
{
	public int inputID;
	public bool rightClick;
}

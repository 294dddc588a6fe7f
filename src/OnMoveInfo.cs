using UnityEngine;

/// <summary>
/// Argument of the OnMove message, sent to the mover of a press each frame while it is held.
/// </summary>
public class OnMoveInfo
{
	public int inputID;
	public Vector3 position;
}

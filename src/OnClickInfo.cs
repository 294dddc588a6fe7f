using UnityEngine;

/// <summary>
/// Argument of the OnClick message. A handler sets Consumed to keep the press from objects further
/// back, and DontSelectAsMover to leave the press's OnMove and OnUp to another object.
/// </summary>
public class OnClickInfo
{
	public int inputID;
	public Vector3 position;
	public bool rightClick;
	public bool Consumed;
	public bool DontSelectAsMover;
}

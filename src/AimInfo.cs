using UnityEngine;

/// <summary>
/// One aim in progress: the input that made it, the point aimed at, and the pooled lines and
/// pointer that show it.
/// </summary>
public class AimInfo
{
	public Vector3 Position;
	public int inputID;
	public AimLine AimLine;
	public AimLine AimLine2;
	public AimLine AimLineLeft;
	public AimLine AimLineRight;
	public TargetPointer TargetPointer;

	/// <summary>
	/// Gives the lines and the pointer back to their pools.
	/// </summary>
	public void Finished()
	{
		foreach (var pooledObject in new PoolObject[] { AimLine, AimLine2, AimLineLeft, AimLineRight, TargetPointer })
		{
			if (pooledObject != null)
			{
				pooledObject.Destroy();
			}
		}
	}
}

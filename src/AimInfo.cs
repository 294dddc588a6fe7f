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
    /// Gives the lines back to their pools; the pointer plays its removal, which gives it back.
    /// </summary>
    public void Finished()
    {
        foreach (var pooledObject in new PoolObject[] { AimLine, AimLine2, AimLineLeft, AimLineRight })
        {
            if (pooledObject != null)
            {
                pooledObject.Destroy();
            }
        }
        if (TargetPointer != null)
        {
            TargetPointer.Remove();
        }
    }
}

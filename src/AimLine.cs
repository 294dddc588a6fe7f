/// <summary>
/// A pooled aim line (a LineRenderer).
/// </summary>
public class AimLine : PoolObject
{
}

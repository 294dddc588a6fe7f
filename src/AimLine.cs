using UnityEngine;

/// <summary>
/// A pooled aim line (a LineRenderer). It is hidden when taken from the pool, until the aim first
/// draws it.
/// </summary>
public class AimLine : PoolObject
{
	public override void Init()
	{
		base.Init();
		renderer.enabled = false;
	}
}

using UnityEngine;

/// <summary>
/// Pooled marker object; Kill hands it back through the pool's Destroy.
/// </summary>
public class NoAmmo : PoolObject
{
	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void Kill()
    {
        Destroy();
    }
}

/*
 * Shadow for the player ship that sits Height up and right and Depth along z from its parent, plus
 * a random offset, and copies only the parent's z rotation. It destroys itself at start when
 * QualityHelper reports medium quality.
 */
using UnityEngine;

public class ShadowPlayerShip : MonoBehaviour
{
    Vector3 randomPositionOffset;
    Vector3 randomVelocity;

    public float Depth;
    public float Height;

	// Use this for initialization
	void Start ()
    {
        UpdatePosition();

        if (QualityHelper.IsMediumQuality())
        {
            GameObject.Destroy(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update ()
	{
	    UpdateTransform();
	}

    void UpdateTransform()
    {
        var eulerAngle = transform.parent.transform.rotation.eulerAngles;

        transform.rotation = Quaternion.Euler(0, 0, eulerAngle.z);
        transform.position = transform.parent.position + Vector3.up * Height + Vector3.right * Height + Vector3.forward * Depth + randomPositionOffset;
    }

    void UpdateRandomPosition(float deltaTime)
    {
        // A random walk with a spring: each call nudges the velocity by up to ±3 per second of
        // deltaTime, pulls it back by 5% of the offset, then moves the offset.
        float velocity = deltaTime * 3;

        randomVelocity += new Vector3(Random.Range(-velocity, velocity), Random.Range(-velocity, velocity), 0);
        randomVelocity += -randomPositionOffset * 0.05f;

        randomPositionOffset += randomVelocity * deltaTime;

        int MAX_OFFSET = 7;
        
        // Offsets longer than 7 are scaled back to 7, and the velocity drops to a tenth; (6, 6,
        // 0), about 8.49 long, becomes about (4.95, 4.95, 0).
        if ( randomPositionOffset.magnitude > MAX_OFFSET )
        {
            randomVelocity *= 0.1f;

            randomPositionOffset.Normalize();
            randomPositionOffset *= MAX_OFFSET;
        
        }
    }

    void UpdatePosition()
    {
        if (!transform.parent.gameObject.active)
        {
            return;
        }


        transform.position = transform.parent.position + Vector3.up * Height + Vector3.right * Height + Vector3.forward * Depth + randomPositionOffset;
        // Resets rotation relative to the parent at start; after that, UpdateTransform sets it
        // every frame.
        transform.localRotation = Quaternion.identity;
    }
}

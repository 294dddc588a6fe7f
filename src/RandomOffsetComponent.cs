/*
 * Gives its owner a slow random sway. The position offset drifts toward a random point within
 * ±offsetSize on x and y, and the orientation offset toward a random angle within ±rotationSize. A
 * new target is drawn once the current one is within a single step. AddDamage jolts the position,
 * which then drifts back.
 */
using UnityEngine;

public class RandomOffsetComponent
{
    public Vector3 currentPositionOffset = Vector3.zero;
    private Vector3 positionOffset = Vector3.zero;
    public float moveSpeed = 1.0f;
    public float offsetSize = 5;

    private float orientationOffset;
    public float currentOrientationOffset;
    public float rotateSpeed = 0.5f;
    public float rotationSize = 2;
    private IRandomOffsetParent parent;

    public RandomOffsetComponent(IRandomOffsetParent parent)
    {
        this.parent = parent;
    }

    public void Update(float deltaTime)
    {
        // While the parent reports Disabled, both offsets stay where they are.
        if(parent.Disabled)
        {
            return;
        }
        
        // The position step uses Unity's frame time and the rotation step uses the deltaTime
        // passed in; at moveSpeed 1 and 60 fps, the offset moves about 0.017 units a frame.
        float velocity = moveSpeed*Time.deltaTime;
        float rotationSpeed = rotateSpeed*deltaTime;

        if ((positionOffset - currentPositionOffset).magnitude < velocity)
        {
            positionOffset = new Vector3(Random.Range(-offsetSize, offsetSize), Random.Range(-offsetSize, offsetSize), 0);
        }

        if (Mathf.Abs(orientationOffset - currentOrientationOffset) < rotationSpeed)
        {
            orientationOffset = Random.Range(-rotationSize, rotationSize);
        }

        currentPositionOffset = Vector3.MoveTowards(currentPositionOffset, positionOffset, velocity);
        currentOrientationOffset = Mathf.MoveTowards(currentOrientationOffset, orientationOffset, rotationSpeed);
    }

    internal void AddDamage(Vector3 offset)
    {
        currentPositionOffset += offset;
    }
}

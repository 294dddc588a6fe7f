/*
 * Keeps a shadow beside the tracked parentGameObject every frame, shifted up and right by the
 * aircraft's height, so a higher aircraft casts its shadow further away.
 */
using BattleGroupModel;
using UnityEngine;

public class ProjectileShadow : MonoBehaviour
{
    PlayerProjectileAircraftView parent;
    public Transform parentGameObject;

    // Use this for initialization
    void Start()
    {
        // This runs before parent is looked up, so the first placement uses the default height of
        // 25, an offset of (25, 25, 5).
        UpdatePosition();

        parent = transform.parent.gameObject.GetComponent<PlayerProjectileAircraftView>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    void UpdatePosition()
    {
        if (parentGameObject == null)
        {
            return;
        }

        float height = 25;
        if (parent != null)
        {
            height = parent.Height;
        }

        transform.position = parentGameObject.position + Vector3.up * height + Vector3.right * height + Vector3.forward * 5;
    }
}

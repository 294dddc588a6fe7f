/*
 * Keeps a shadow offset from its parent every frame, up and right by the parent's height and 10
 * along z. The height falls back to 25 when the parent has no IParentWithHeight. On low quality
 * the shadow destroys itself at start.
 */
using BattleGroupModel;
using UnityEngine;

public class Shadow : MonoBehaviour
{
    public IParentWithHeight parent;

    // Use this for initialization
    void Start()
    {
        UpdatePosition();

        parent = transform.parent.gameObject.GetComponent(typeof(IParentWithHeight)) as IParentWithHeight;

        if (QualityHelper.IsLowQuality())
        {
            GameObject.Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePosition();
    }

    void UpdatePosition()
    {
        // A missing or inactive parent leaves the shadow where it was.
        if (transform.parent == null || !transform.parent.gameObject.active)
        {
            return;
        }

        float height = 25;
        if (parent != null)
        {
            height = parent.Height;
        }

        transform.position = transform.parent.position + Vector3.up * height + Vector3.right * height + Vector3.forward * 10;
    }
}

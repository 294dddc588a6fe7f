using UnityEngine;

/// <summary>
/// Scrolls the credits upwards from Begin until End, which puts them back at the start.
/// </summary>
public class CreditsMovement : MonoBehaviour
{
    public float Speed = 40;

    private Vector3 startPosition;
    private bool moving;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    void Update()
    {
        if (moving)
        {
            transform.localPosition += Vector3.up * Speed * Time.deltaTime;
        }
    }

    public void Begin()
    {
        moving = true;
    }

    public void End()
    {
        moving = false;
        transform.localPosition = startPosition;
    }
}

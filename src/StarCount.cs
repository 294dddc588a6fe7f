using UnityEngine;

/// <summary>
/// Shows the current slot's star total, refreshed every frame so purchases appear immediately.
/// </summary>
public class StarCount : MonoBehaviour
{
    private TextMesh textMesh;

    // Use this for initialization
    private void Start()
    {
        this.textMesh = this.GetComponent<TextMesh>();
    }

    // Update is called once per frame
    private void Update()
    {
        this.textMesh.text = SaveGameManager.Instance.CurrentSaveGame.NumStars.ToString();
    }
}

using UnityEngine;

/// <summary>
/// The buy-now button of the CD key screen; its image is hidden once a valid key is entered.
/// </summary>
public class GameCenterButton : MonoBehaviour
{
    public GameObject BuyNowImage;

    public void UpdateBuyNowButtonImage()
    {
        var keyChecker = FindObjectOfType(typeof(CDKeyChecker)) as CDKeyChecker;
        // Without a checker the game runs as the demo, so the image stays.
        BuyNowImage.renderer.enabled = keyChecker == null || !keyChecker.IsValid;
    }
}

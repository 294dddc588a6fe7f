/*
 * Key-entry panel that is shown by moving it to a show point and hidden by moving it back to where
 * it started. While it is shown, OnGUI draws a text field at the screen position of
 * textBoxLocation and validates the text when Enter or Return is pressed. Validate trims the text,
 * passes it to CDKeyChecker and shows the result in green or red. Close refreshes the buy-now
 * button and notifies the main menu camera, when either is set.
 */
using UnityEngine;

public class CDKeyScreen : MonoBehaviour {

    public CDKeyChecker KeyChecker;

    public Transform showPosition;
    public Transform showMapPosition;

    public Font textBoxFont;
    public Transform textBoxLocation;
    public TextMesh KeyValidText;
    public GameCenterButton BuyNowButton;
    public MainMenuCamera mainMenuCamera;

    private Vector3 originalPos;

    private bool shown = false;

    void Start()
    {
        originalPos = transform.position;
    }

    void Update()
    {
        UpdateEnter();
    }

    void UpdateEnter()
    {
    }

    private string currentKey;

    public void Validate()
    {
        bool valid = KeyChecker.Validate(currentKey.Trim());

        KeyValidText.text = valid ? "Key Valid, Thankyou!" : "Invalid Key";
        KeyValidText.renderer.material.color = valid ? Color.green : Color.red;
    }

    void OnGUI()
    {
        if (!shown)
            return;

        if (Event.current.type == EventType.KeyDown)
        {
            if (Event.current.keyCode == KeyCode.KeypadEnter || Event.current.keyCode == KeyCode.Return)
            {
                Validate();
            }
        }

        GUI.skin.textField.font = textBoxFont;

        Vector3 position = Camera.mainCamera.WorldToScreenPoint(textBoxLocation.transform.position);


        // The y value is flipped because WorldToScreenPoint measures from the bottom of the
        // screen, while GUI rects measure from the top.
        currentKey = GUI.TextField(new Rect(position.x, Screen.height - position.y, 280, 80), currentKey);
    }

    public void Show()
    {
        ShowInternal();
        transform.position=showPosition.position + Vector3.forward * 100.0f;
    }

    private void ShowInternal()
    {
        currentKey = string.Empty;
        shown = true;
    }

    public void Close()
    {
        if (BuyNowButton != null)
            BuyNowButton.UpdateBuyNowButtonImage();

        if (mainMenuCamera != null)
            mainMenuCamera.BuyNowClosed();

        shown = false;
        transform.position = originalPos;
    }

    internal void ShowAtMap()
    {
        ShowInternal();
        transform.position = showMapPosition.position + Vector3.forward * 100.0f;
    }
}

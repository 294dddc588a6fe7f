/*
 * Checks the saved key at start, or shows the demo image when no key is saved. Validate saves the
 * key, checks it and hides the image only on success; after one success it returns true at once.
 */
using UnityEngine;
using CDKeys;

public class CDKeyChecker : MonoBehaviour {

    public GameObject DemoImage;

    public bool IsValid = false;

	void Start () {
        string currentKey = PlayerPrefHelper.CDKey;

        if (string.IsNullOrEmpty(currentKey))
        {
            DemoImage.renderer.enabled = true;
        }
        else
        {
            Validate(currentKey);
        }
	}

    internal bool Validate(string currentKey)
    {
        if (IsValid)
            return true;

        PlayerPrefHelper.CDKey = currentKey;

        IsValid = CDKey.ValidateKey(currentKey);

        DemoImage.renderer.enabled = !IsValid;


        return IsValid;
    }
}

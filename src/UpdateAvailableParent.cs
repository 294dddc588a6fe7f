/*
 * The update prompt. Show decides whether to open it, using the version last offered and a skip
 * counter kept in PlayerPrefHelper. Yes opens the stored URL, quits and closes; No only closes.
 */
using UnityEngine;

public class UpdateAvailableParent : MonoBehaviour {

    private string url;

    internal void Show(string url, int versionNumber)
    {
        int oldVersion = PlayerPrefHelper.VersionChecked;

        int maxUpdateCheckAttempts = 5;

        // if we've already told the dude, and he's told us 'not now'...
        // then lets only show up 1 time in every x visits.
        if (versionNumber == oldVersion)
        {
            int versionCheckNotCalledCount = PlayerPrefHelper.VersionCheckNotCalledCount;
            if (versionCheckNotCalledCount < maxUpdateCheckAttempts)
            {
                PlayerPrefHelper.VersionCheckNotCalledCount++;
                return;
            }
            else
            {
                PlayerPrefHelper.VersionCheckNotCalledCount = 0;
            }
        }

        // A new version number skips the counter and shows at once.
        PlayerPrefHelper.VersionChecked = versionNumber;
        gameObject.SetActiveRecursively(true);
        this.url = url;
    }

    internal void YesPressed()
    {
        Application.OpenURL(url);
        Application.Quit();
        Close();
    }

    internal void NoPressed()
    {
        Close();
    }

    private void Close()
    {
        gameObject.SetActiveRecursively(false);
    }

}

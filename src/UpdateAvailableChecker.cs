/*
 * Asks a web page whether a newer build exists. It runs at most once per play, guarded by a
 * PlayerPrefHelper flag. The reply must be two parts split on "~~~": "Version:" with an integer,
 * then "Update:" with an absolute http or https URL. If the version is higher than buildNumber,
 * UpdateAvailableParent.Show gets the URL.
 */
using UnityEngine;
using System.Collections;

public class UpdateAvailableChecker : MonoBehaviour
{
    public UpdateAvailableParent UpdateAvailableHelp;

    /// <summary>
    /// The build of this copy. Only a remote version strictly above it counts as an update.
    /// </summary>
    public int buildNumber;
        
    // Use this for initialization
    void Start()
    {
        WWW www = new WWW("http://www.updates.example/UpdateAvailable.html");
        // The request starts here, and the coroutine waits on it.
        StartCoroutine(CheckUpdateAvailable(www));
    }
    
    IEnumerator CheckUpdateAvailable(WWW www)
    {
        if (PlayerPrefHelper.VersionCheckedThisPlay)
        {
            yield break;
        }

        PlayerPrefHelper.VersionCheckedThisPlay = true;

        if (www != null && (string.IsNullOrEmpty(www.error)))
        {
            yield return www;

            if (www != null && string.IsNullOrEmpty(www.error))
            {
                // Empty entries are dropped, so a reply with a trailing "~~~" still gives two
                // parts.
                string[] parts = www.text.Split(new string[] { "~~~" }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                {
                    yield break;
                }

                string urlPrefix = "Update:";
                string versionPrefix = "Version:";

                if (!parts[0].StartsWith(versionPrefix) || !parts[1].StartsWith(urlPrefix))
                {
                    yield break;
                }

                string versionNumberStr = parts[0].Replace(versionPrefix, string.Empty);
                int versionNumber = 0;
                // A non-numeric version ends the check silently.
                if (!int.TryParse(versionNumberStr, out versionNumber))
                {
                    yield break;
                }

                if (versionNumber <= buildNumber)
                {
                    yield break;
                }

                string url = parts[1].Replace(urlPrefix, string.Empty);
                System.Uri updateUri;
                // The URL must parse as absolute with an http or https scheme, or nothing is
                // shown.
                if (!System.Uri.TryCreate(url.Trim(), System.UriKind.Absolute, out updateUri)
                    || (updateUri.Scheme != System.Uri.UriSchemeHttp && updateUri.Scheme != System.Uri.UriSchemeHttps))
                {
                    yield break;
                }

                this.UpdateAvailableHelp.Show(updateUri.AbsoluteUri, versionNumber);
            }
        }
        

    }


}

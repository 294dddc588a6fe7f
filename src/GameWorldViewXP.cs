using System.Collections;
using UnityEngine;

/// <summary>
/// The score screen part of the game world view: the XP bar and the stars.
/// </summary>
public partial class GameWorldView
{
    /// <summary>
    /// The bar rises to the score before the damage penalty, then falls to the final rating, at
    /// percentPerSecond with a score loop playing. Then the earned stars appear one by one; the
    /// others stay empty.
    /// </summary>
    private IEnumerator DoXPBar(float xpPercent, float totalPercent, int numStars)
    {
        XPBar.Show();
        SetXPBar(0);
        foreach (var emptyStar in StarsEmpty)
        {
            emptyStar.renderer.enabled = true;
        }
        AudioHelper.PlayScoreScreenIntro();
        yield return new WaitForSeconds(0.5f);

        float percent = 0;
        foreach (var target in new float[] { totalPercent, xpPercent })
        {
            var loop = target > percent ? AudioHelper.PlayScoreScreenScoreLoop() : AudioHelper.PlayScoreScreenScoreLowerLoop();
            while (percent != target)
            {
                percent = Mathf.MoveTowards(percent, target, percentPerSecond * Time.deltaTime);
                SetXPBar(percent);
                yield return null;
            }
            // The loops are never destroyed by AudioHelper.
            if (loop != null)
            {
                Destroy(loop.gameObject);
            }
        }

        for (int i = 0; i < numStars; i++)
        {
            yield return new WaitForSeconds(0.5f);
            Stars[i].ShowFull();
            StarsGrow[i].renderer.enabled = true;
            StarsGrow[i].animation.Play();
            if (i == 1)
            {
                AudioHelper.PlayScoreScreenStar2();
            }
            else if (i == 2)
            {
                AudioHelper.PlayScoreScreenStar3();
            }
        }
    }

    private void SetXPBar(float percent)
    {
        XPBar.SetPercentage(percent);
        XPBarText.text = (int)(percent * 100) + "%";
    }
}

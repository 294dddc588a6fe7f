/*
 * Plays bursts of radio chatter when missiles fire. MissileFired starts a burst 41 times in 100
 * unless one is still being scheduled. A burst starts three or four overlapping chatters a random
 * 0 to 0.5 s apart, and each chatter plays an effect, a phrase and a closing effect in turn.
 * currentPhrase holds the latest phrase so StopRadioChatter can cut it off.
 */
using System.Collections;
using UnityEngine;

public class RadioChatter : MonoBehaviour
{
    bool chatterPlaying = false;
    AudioSource currentPhrase;

    public void MissileFired()
    {
        if (chatterPlaying)
        {
            return;
        }

        // Range(0, 100) yields 0 to 99, so only 0 to 40 go on: 41 in 100.
        var random = Random.Range(0, 100);
        if (random > 40)
        {
            return;
        }

        StartCoroutine(PlayChatter());
    }

    IEnumerator PlayChatter()
    {
        // The flag clears once the last chatter has started, not when its audio ends, so a new
        // burst can overlap the tail of the old one.
        chatterPlaying = true;
        StartCoroutine(PlaySingleChatter());
        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));
        StartCoroutine(PlaySingleChatter());


        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));
        StartCoroutine(PlaySingleChatter());
        // The same 41-in-100 odds decide whether a fourth chatter follows.
        var random = Random.Range(0, 100);
        if (random > 40)
        {
            chatterPlaying = false;
            yield break;
        }

        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));
        StartCoroutine(PlaySingleChatter());

        chatterPlaying = false;
    }

    IEnumerator PlaySingleChatter()
    {
        // Without an effect source, this chatter plays nothing at all.
        var fx = AudioHelper.PlayRadioChatterFX();
        if (fx == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(fx.clip.length);

        var phrase = AudioHelper.PlayRadioChatterPhrase();
        currentPhrase = phrase;
        if (currentPhrase == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(currentPhrase.clip.length);
        // Another chatter may have cleared the field during the wait.
        if (currentPhrase == null)
        {
            yield break;
        }

        // A later phrase that has taken the field keeps it, so StopRadioChatter can still stop it.
        if (currentPhrase == phrase)
        {
            currentPhrase = null;
        }
        var fx2 = AudioHelper.PlayRadioChatterFX();
        if (fx2 == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(fx2.clip.length);
    }

    public void StopRadioChatter()
    {
        if (currentPhrase == null)
        {
            return;
        }

        currentPhrase.Stop();
    }
}

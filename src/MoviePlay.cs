/*
 * Plays an intro movie on this object's material, then moves on to the MainMenu scene once the
 * movie stops. Start launches a coroutine that waits 0.1 s, takes the material's MovieTexture and
 * plays it. Update polls each frame and runs LoadGame the first time the texture is no longer
 * playing. A click after six seconds stops the movie early, which leads into that same path.
 */
using System.Collections;
using UnityEngine;

public class MoviePlay : MonoBehaviour
{
	public GameObject LoadingText;

	public GameObject Fade;
	public GameObject Logo;

	public MainMenuMusic MainMenuMusic;

    private MovieTexture movieTexture;
	float startTime;

    void Start()
    {
		PlayerPrefHelper.VersionCheckedThisPlay = false;
        StartCoroutine(StartMoviePC());
		startTime = Time.time;
    }

    IEnumerator StartMoviePC()
    {
        yield return new WaitForSeconds(0.1f);

        renderer.material.color = Color.white;

        movieTexture = (MovieTexture)renderer.material.mainTexture;
        movieTexture.Play();
    }
	
	bool loaded = false;
    void Update()
    {
        // movieTexture stays null during the first 0.1 s, so those frames do nothing.
        if (movieTexture == null) return;

        if (movieTexture.isPlaying || loaded) return;

        loaded = true;
        LoadGame();
    }

	void OnClick(OnClickInfo info)
	{
		if (Time.time - startTime < 6.0f)
		{
			return;
		}

		movieTexture.Stop();
	}

	AsyncOperation levelLoading;
	private void PreloadGame()
	{
		levelLoading = Application.LoadLevelAsync("MainMenu");
	}

	private void LoadGame()
	{
		PlayerPrefHelper.LevelName = "Level1";
		renderer.enabled = false;
		LoadingText.renderer.enabled = true;

		StartCoroutine(CheckLevelLoaded());
	}

    IEnumerator DoFadeThenLoadGame()
    {
		Fade.animation.Play();
		MainMenuMusic.Play();

		while (Fade.animation.isPlaying)
		{
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("check level load");
        StartCoroutine(CheckLevelLoaded());
    }

	IEnumerator CheckLevelLoaded()
	{
		yield return levelLoading;

		Application.LoadLevel("MainMenu");
	}


}

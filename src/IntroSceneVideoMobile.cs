/*
 * Keeps the screen awake, stops the music and, after half a second, plays the intro movie full
 * screen; input can cancel it. One second later it starts the title music and loads the
 * game-choice scene.
 */
using Assets.Code.Model.Configuration;
using UnityEngine;
using System.Collections;

public class IntroSceneVideoMobile : MonoBehaviour
{
	public AudioClip TitleMusic;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(PlayMovie());
	}

	IEnumerator PlayMovie()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Audio.Instance.StopMusic(0.5f);

		yield return new WaitForSeconds(0.5f);

		Handheld.PlayFullScreenMovie("OUTTHERE_OMEGA_INGAME_v2d_30ips_480.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
					
		yield return new WaitForSeconds(1f);

		LoadGame ();
	}
	
	public void LoadGame()
	{
		PlayMusic();
		Application.LoadLevel(Constant.GAME_CHOICE_SCENE);
	}

	private void PlayMusic()
	{
		if (Audio.Instance != null)
		{
			Audio.Instance.PlayMusic(TitleMusic, 2f, true);
		}
	}
}

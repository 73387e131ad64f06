/*
 * Runs the splash screen in both directions. At launch it preloads the main menu with activation
 * held back and fades in once loading reaches 0.8. When GameplayManager reports quitting, it plays
 * the fade-out instead. A key press while canSkip is set either activates the menu or, if a game
 * is running, quits the application.
 */
using UnityEngine;
using System.Collections;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Model.Configuration;

public class GameSplashScreen : MonoBehaviour
{
	public Animator Animator;
	private AsyncOperation _async;
    public bool canSkip = false;

	// Use this for initialization
	void Start()
	{
		if ((GameplayManager.Instance != null) && (GameplayManager.Instance.Parameters.IsQuitting))
		{
			Animator.Play("FadeSplashScreen_Out");
		}
		else
		{
			StartCoroutine(LoadMainMenu());
		}
	}

	IEnumerator LoadMainMenu()
	{
		PlayerPrefs.SetFloat("StartTime", Time.realtimeSinceStartup);
		PlayerPrefs.Save();
		_async = Application.LoadLevelAsync(Constant.MAIN_MENU_SCENE);
		_async.allowSceneActivation = false;

		// While activation is held back, async progress stops at 0.9, so the 0.8 threshold can be
		// reached.
		while (_async.progress < 0.8f)
		{
			yield return new WaitForSeconds(0.1f);
		}

		Animator.Play("FadeSplashScreen_In");
	}

	private void ShowMainMenu()
	{
		_async.allowSceneActivation = true;
	}

	void Update()
	{
		if (Input.anyKey && canSkip)
		{
            canSkip = false;
            if (GameplayManager.Instance == null)
            {
                Animator.StopPlayback();
                ShowMainMenu();
            }
            else
            {
                Application.Quit();
            }
		}
	}
}

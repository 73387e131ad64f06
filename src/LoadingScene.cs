/*
 * After 0.1 seconds, stores the real time since startup as StartTime in PlayerPrefs and loads the
 * game scene.
 */
using Assets.Code.Model.Configuration;
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		Invoke("LoadLevel", 0.1f);
	}

	private void LoadLevel()
	{
		PlayerPrefs.SetFloat("StartTime", Time.realtimeSinceStartup);
		PlayerPrefs.Save();
		Application.LoadLevel(Constant.GAME_SCENE);
	}
}

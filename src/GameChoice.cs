/*
 * Waits 0.3 seconds after start, then loads the loading scene.
 */
using Assets.Code.Model.Configuration;
using UnityEngine;
public class GameChoice : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Invoke("LoadLevel", 0.3f);
    }

    private void LoadLevel()
    {
		Application.LoadLevel(Constant.LOADING_SCENE);
    }
}

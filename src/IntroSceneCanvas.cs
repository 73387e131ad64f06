/*
 * Plays the intro music and shows the intro text from the Resources/Text/intro JSON one message at
 * a time, in the current language. IntroTooltip calls ReadNextMessage to advance. After the
 * seventh message the zoom-out is triggered and the tooltip is hidden, and LoadGameChoice opens
 * the game-choice scene.
 */
using Assets.Code.Model.Configuration;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;


public class IntroSceneCanvas : MonoBehaviour
{
    [System.Serializable]
    public class UI
    {
        public Transform ToolTip;
        public Text Text;
        public Animator Animator;
        public Animator AnimatorZoomOut;
        public Transform Panel;
    }

	public static IntroSceneCanvas Instance;

	public UI ui;

	public AudioClip IntroMusic;

	int _currentMessage;
    JSONNode _node;

	void OnEnable()
	{
		Instance = this;
	}

    void Start()
    {
		PlayIntroMusic();
        ReadIntroText();
        _currentMessage = 0;
        ReadNextMessage();
    }

	void PlayIntroMusic()
	{
		if (Audio.Instance != null)
		{
			Audio.Instance.PlayMusic(IntroMusic, 2f, true);
		}
	}

    void ReadIntroText()
    {
        string file = string.Format("Text/{0}", "intro");
        TextAsset textFile = Resources.Load<TextAsset>(file);

        string fileContents = textFile.text;

        _node = JSON.Parse(fileContents);
    }

    public void NextMessage()
    {
        ui.Animator.SetTrigger("Show");
    }

	public void ReadNextMessage()
	{
		// Looks up entry _currentMessage, then its text object, then the Language enum name as the
		// key, such as en. ReadIntroText must have run first.
		string message = _node[_currentMessage]["text"][GameplayManager.Instance.Parameters.Language.ToString()].Value;
		ui.Text.text = message;
		
		_currentMessage++;
        // The counter reaches 7 right after index 6 is shown, which is the seventh message.
        if (_currentMessage == 7)
        {
            ui.AnimatorZoomOut.SetTrigger("ZoomOut");
            ui.ToolTip.gameObject.SetActive(false);
        }
	}
	
	public void SkipIntroScene()
	{
		ui.AnimatorZoomOut.SetTrigger("ZoomOut");
	}
	
	public void LoadGameChoice()
	{
		Application.LoadLevel(Constant.GAME_CHOICE_SCENE);
	}
}

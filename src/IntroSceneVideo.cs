/*
 * Shows subtitle lines from the Resources/Text/introVideo JSON, loading it on first use. A mouse
 * click, or holding Validation, leaves for the game-choice scene.
 */
using Assets.Code.Model.Configuration;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class IntroSceneVideo : MonoBehaviour
{
	public Text _text;
	
	JSONNode _node;
	/// <summary>
	/// Messages are read from index 2 onward, not from 0.
	/// </summary>
	int _currentMessage = 2;

	void Start ()
	{

	}
	
	void ReadIntroText()
	{
		string file = string.Format("Text/{0}", "introVideo");
		TextAsset textFile = Resources.Load<TextAsset>(file);
		
		string fileContents = textFile.text;
		
		_node = JSON.Parse(fileContents);
	}
	
	public void ReadNextMessage()
	{
		if (_node == null)
		{
			ReadIntroText();
		}

		string message = _node[_currentMessage]["text"][GameplayManager.Instance.Parameters.Language.ToString()].Value;
		_text.text = message;
		
		_currentMessage++;
	}

	public void ClearMesssage()
	{
		_text.text = string.Empty;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetButton("Validation"))
		{
			LoadGame();
		}
	}
	
	public void LoadGame()
	{
		Application.LoadLevel(Constant.GAME_CHOICE_SCENE);
	}
}

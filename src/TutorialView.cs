using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tutorial's steps while Player.IsPlayingTutorial: the text of the current step from the
/// dictionary ("tutorial" category, keys step0, step1, ...); ReadStep goes to the next one, and the
/// tutorial ends after the last.
/// </summary>
public class TutorialView : MonoBehaviour
{
    public static TutorialView Instance;

    public Text Text;
    public int Step;

    public void OnEnable()
    {
        Instance = this;
    }

    private void Start()
    {
        ReadText();
    }

    public void ReadText()
    {
        if (!GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            gameObject.SetActive(false);
            return;
        }

        string text = LanguageDictionary.Instance.GetValue("tutorial", "step" + Step);
        if (text == null)
        {
            GameplayManager.Instance.Player.IsPlayingTutorial = false;
            GameplayManager.Instance.Parameters.IsPlayingTutorial = false;
            GameplayManager.Instance.Parameters.Save();
            View.Instance.MainView.ShowButtons();
            gameObject.SetActive(false);
            return;
        }
        Text.text = text;
    }

    public void ReadStep()
    {
        Step++;
        ReadText();
    }
}

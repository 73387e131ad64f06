using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An adventure's popup over the modal panel: its text and a button for each choice the player can
/// take; a button's choice is taken with AdventureView.ChooseAction and the choice's index.
/// </summary>
public class PopupAdventure : Popup
{
    [System.Serializable]
    public class UI
    {
        public Transform Choices;
    }

    public UI ui;

    public void Show(Adventure adventure)
    {
        Show();
        if (Text != null)
        {
            Text.text = adventure.Text;
        }

        if (ui.Choices != null)
        {
            foreach (Transform old in ui.Choices)
            {
                old.SetParent(null);
                Destroy(old.gameObject);
            }
            for (int i = 0; i < adventure.ListChoices.Count; i++)
            {
                Choice choice = adventure.ListChoices[i];
                if (!AdventureView.Instance.CheckCondition(choice))
                {
                    continue;
                }
                Transform button = Instantiate(RenderingReference.Instance.RenderingData.PrefabButton.Reference, ui.Choices);
                button.name = "Choice" + i;
                button.GetComponentInChildren<Text>().text = choice.Text;
                int index = i;
                button.GetComponent<Button>().onClick.AddListener(() => AdventureView.Instance.ChooseAction(index));
            }
        }
    }

    public override void Show()
    {
        View.Instance.ModalPanelPopup.Show();
        View.Instance.AnimatorCameras.Play("Camera_ModalShow");
        base.Show();
    }
}

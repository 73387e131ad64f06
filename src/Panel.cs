using UnityEngine;

/// <summary>
/// A group of buttons or a background shown and hidden as a whole.
/// </summary>
public class Panel : MonoBehaviour
{
    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}

using System;

/// <summary>
/// The message popup of View.ShowPopup: its text, and an action run once when it is closed.
/// </summary>
public class PopupMessage : Popup
{
    private Action _actionOnClose;

    public void Show(string text, Action actionOnClose)
    {
        _actionOnClose = actionOnClose;
        Show(text);
    }

    public void Close()
    {
        Hide();
    }

    public override void EndHide()
    {
        base.EndHide();
        Action action = _actionOnClose;
        _actionOnClose = null;
        transform.SetParent(null);
        Destroy(gameObject);
        if (action != null)
        {
            action();
        }
    }
}

using System;
using UnityEngine;

/// <summary>
/// Makes its object the current view: the current view's scripts get UnloadView, this view is shown
/// and gets LoadView, then the previous view is hidden and the action runs.
/// </summary>
public class ViewConfiguration : MonoBehaviour
{
    /// <summary>
    /// The buttons of a view without a script of its own, shown each time it loads (as the orbital
    /// views show theirs).
    /// </summary>
    public Panel Panel;

    public void ChangeView()
    {
        ChangeView(null);
    }

    public void ChangeView(Action afterLoading)
    {
        Transform previous = View.Instance.CurrentView;
        if (previous != null)
        {
            previous.BroadcastMessage("UnloadView", SendMessageOptions.DontRequireReceiver);
        }

        gameObject.SetActive(true);
        if (Panel != null)
        {
            Panel.Show();
        }
        View.Instance.PreviousView = previous;
        View.Instance.CurrentView = transform;
        BroadcastMessage("LoadView", SendMessageOptions.DontRequireReceiver);

        if (previous != null && previous != transform)
        {
            previous.gameObject.SetActive(false);
        }

        if (afterLoading != null)
        {
            afterLoading();
        }
    }
}

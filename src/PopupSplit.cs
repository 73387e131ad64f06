/*
 * Splits the selected resource stack into two parts. Show starts from an even split. Add and
 * Subtract move one ton between the parts and never let either drop below one. Confirm splits the
 * stack, clears the selection, and hides this popup and PopupSplitOrDrop.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupSplit : PopupResourceItem
{
    public int LeftPart;
    public int RightPart;

    override public void Show()
    {
        base.Show();

        // Integer division gives the extra ton to the right part, so 7 tons start as 3 / 4.
        LeftPart = GameplayManager.Instance.SelectedResourceItem.Tons / 2;
        RightPart = GameplayManager.Instance.SelectedResourceItem.Tons - LeftPart;

        Refresh();
    }

    public void Add()
    {
        // Moves one ton from the left part to the right part.
        if (LeftPart > 1)
        {
            LeftPart--;
            RightPart++;
            Refresh();
        }
    }

    public void Subtract()
    {
        // Moves one ton from the right part to the left part.
        if (RightPart > 1)
        {
            LeftPart++;
            RightPart--;
            Refresh();
        }
    }

    /// <summary>
    /// The selected stack keeps the left part; the right part goes into a new stack.
    /// </summary>
    public void Confirm()
    {
        GameplayManager.Instance.SelectedResourceItem.Split(LeftPart, RightPart);
        GameplayManager.Instance.SelectedResourceItem = null;
        Hide();
        View.Instance.PopupSplitOrDrop.Hide();
    }

    private void Refresh()
    {
        _description.text = string.Format("{0} / {1}", LeftPart, RightPart);
    }
}

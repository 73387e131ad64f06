/*
 * Popup that offers to split or drop the selected resource stack. Show fills in the localized
 * description and hides the popup when nothing is selected. It enables the split button only when
 * the stack holds more than one ton and its ship has a free slot. Split opens PopupSplit. Drop
 * destroys the stack and clears the selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupSplitOrDrop : PopupResourceItem {

    public Transform SplitButton;
    public PopupSplit PopupSplit;

    /// <summary>
    /// The description is filled at Start, from the item selected at that moment, and at each Show.
    /// </summary>
    override protected void Start()
    {
        base.Start();

        if(GameplayManager.Instance.SelectedResourceItem != null)
        {
            _description.text = LanguageDictionary.Instance.GetResourceDesc(GameplayManager.Instance.SelectedResourceItem.Resource.Type.ToString());
        }
    }

    override public void Show()
    {
        base.Show();

        if (GameplayManager.Instance.SelectedResourceItem == null)
        {
            // With nothing selected there is nothing to describe, so the popup closes right after
            // opening.
            Hide();
            return;
        }
        _description.text = LanguageDictionary.Instance.GetResourceDesc(GameplayManager.Instance.SelectedResourceItem.Resource.Type.ToString());

        // A one-ton stack cannot be split. The right part of a split needs a free slot on the same
        // ship, so a stack with no ship, or a ship with no free slot, gets no split button.
        if(GameplayManager.Instance.SelectedResourceItem.Tons == 1 || 
            GameplayManager.Instance.SelectedResourceItem.ParentSlot.SpaceShip == null ||
            GameplayManager.Instance.SelectedResourceItem.ParentSlot.SpaceShip.GetEmptySlot() == null)
        {
            SplitButton.gameObject.SetActive(false);
        }
        else
        {
            SplitButton.gameObject.SetActive(true);
        }
    }

    public void Split()
    {
        PopupSplit.Show();
    }

    /// <summary>
    /// The selected stack is thrown away and its slot freed.
    /// </summary>
    public void Drop()
    {
        // Destroying the stack comes before the selection is cleared, because it is reached
        // through the selection.
        GameplayManager.Instance.SelectedResourceItem.Destroy();
        GameplayManager.Instance.SelectedResourceItem = null;
        Hide();
    }
}

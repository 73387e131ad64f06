using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One cell of a ship's cargo grid; the item it holds is its child.
/// </summary>
public class EmptySlot : MonoBehaviour
{
    public int IndexX;
    public int IndexY;
    public bool IsPrefab;

    [HideInInspector]
    public int Index;
    [HideInInspector]
    public bool IsBroken;
    [HideInInspector]
    public bool IsCaravanSlot;
    [HideInInspector]
    public SlotItem Item;
    [HideInInspector]
    public SpaceShip SpaceShip;

    public void Init(SpaceShip spaceShip)
    {
        SpaceShip = spaceShip;
    }

    /// <summary>
    /// A click on the slot: the technology's options, the repair of a broken slot, the selected
    /// resource stack moved into a free slot of the player's ship, or the list of technologies to
    /// build here.
    /// </summary>
    public void Select()
    {
        GameplayManager.Instance.CurrentEmptySlot = this;
        TechnologyItem technologyItem = transform.childCount > 0 ? transform.GetChild(0).GetComponent<TechnologyItem>() : null;
        ResourceItem resourceItem = transform.childCount > 0 ? transform.GetChild(0).GetComponent<ResourceItem>() : null;
        if (technologyItem != null)
        {
            View.Instance.PopupTechnologyOptions.Show(technologyItem);
        }
        else if (resourceItem != null)
        {
            resourceItem.Select();
        }
        else if (IsBroken)
        {
            View.Instance.PopupRepairSlot.Show();
        }
        else if (GameplayManager.Instance.SelectedResourceItem != null && SpaceShip == GameplayManager.Instance.Player.SpaceShip)
        {
            GameplayManager.Instance.SelectedResourceItem.MoveTo(this);
            GameplayManager.Instance.SelectedResourceItem = null;
            View.Instance.PopupSplitOrDrop.Hide();
        }
        else
        {
            View.Instance.PopupTechnology.ShowPopupBuildOptions(this);
        }
    }
}

/// <summary>
/// Orders slots by row, then by column.
/// </summary>
public class EmptySlotComparer : IComparer<EmptySlot>
{
    public int Compare(EmptySlot x, EmptySlot y)
    {
        int byRow = x.IndexY.CompareTo(y.IndexY);
        return byRow != 0 ? byRow : x.IndexX.CompareTo(y.IndexX);
    }
}

using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A stack of one resource in a slot, up to 20 tons.
/// </summary>
public class ResourceItem : SlotItem
{
    [System.Serializable]
    public class UI
    {
        public Image Icon;
        public Text Tons;
    }

    public UI ui;
    public Resource Resource;
    public int Tons;

    /// <summary>
    /// A null slot makes a display copy, as in a popup.
    /// </summary>
    public void Init(EmptySlot slot, ResourceType resourceType, int tons)
    {
        ParentSlot = slot;
        if (slot != null)
        {
            slot.Item = this;
            IndexSlot = slot.Index;
        }
        Resource = Data.Instance.Resources.Find(r => r.Type == resourceType);
        ui.Icon.sprite = Resource.Icon;
        NewQuantity(tons);
    }

    public void NewQuantity(int tons)
    {
        Tons = tons;
        ui.Tons.text = tons.ToString();
    }

    /// <summary>
    /// A click on the stack: it becomes the selected resource and the split-or-drop popup opens.
    /// </summary>
    public void Select()
    {
        GameplayManager.Instance.SelectedResourceItem = this;
        View.Instance.PopupSplitOrDrop.Show();
    }
}

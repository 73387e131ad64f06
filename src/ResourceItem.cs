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
    /// Moves the stack, whole, into a free slot; it leaves the slot it was in (a found view's or
    /// the cargo's).
    /// </summary>
    public void MoveTo(EmptySlot slot)
    {
        if (ParentSlot != null && ParentSlot.Item == this)
        {
            ParentSlot.Item = null;
        }
        transform.SetParent(slot.transform, false);
        Init(slot, Resource.Type, Tons);
    }

    /// <summary>
    /// Keeps the left part in this stack and puts the right part, as a new stack of the same
    /// resource, into its ship's first free slot, the way SpaceShip.AddResource makes one.
    /// </summary>
    public void Split(int leftPart, int rightPart)
    {
        EmptySlot slot = ParentSlot.SpaceShip.GetEmptySlot();
        Transform part = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, slot.transform.position, Quaternion.identity) as Transform;
        part.SetParent(slot.transform);
        part.localScale = Vector3.one;
        part.GetComponent<ResourceItem>().Init(slot, Resource.Type, rightPart);
        NewQuantity(leftPart);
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

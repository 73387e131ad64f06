using UnityEngine;

/// <summary>
/// What a slot holds: a technology, a resource stack or a broken-slot marker. Also used as plain
/// data (without an object) for saved and abandoned ships.
/// </summary>
public class SlotItem : MonoBehaviour
{
    public int IndexSlot;
    public EmptySlot ParentSlot;
    public bool IsDestroyed;

    /// <summary>
    /// Frees the slot at once (a slot without its broken marker is no longer broken); the object
    /// goes at the end of the frame.
    /// </summary>
    public void Destroy()
    {
        IsDestroyed = true;
        if (ParentSlot != null && ParentSlot.Item == this)
        {
            ParentSlot.Item = null;
            ParentSlot.IsBroken = false;
        }
        transform.SetParent(null);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}

/// <summary>
/// Marks a slot as broken until it is repaired.
/// </summary>
public class BrokenSlotItem : SlotItem
{
    public void Init(EmptySlot slot)
    {
        ParentSlot = slot;
        IndexSlot = slot.Index;
        slot.Item = this;
        slot.IsBroken = true;
    }
}

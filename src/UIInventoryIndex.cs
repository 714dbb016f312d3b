/// <summary>
/// Where an icon's item is: its inventory and its index there.
/// </summary>
public struct UIInventoryIndex
{
    public TInventory gridtype;
    public int index;
}

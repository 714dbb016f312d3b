/// <summary>
/// Which inventories a list is built from: bits, equipment and bag.
/// </summary>
public enum TItemAssemble
{
    enEquip = 1,
    enBag = 2,
    enBagEquip = enEquip | enBag,
}

/// <summary>
/// What a single-enchant stone does to an additional property: lock it, unlock it, or neither.
/// </summary>
public enum SingelEnchantType
{
    None,
    Lock,
    UnLock,
}

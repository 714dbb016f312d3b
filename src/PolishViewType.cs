/// <summary>
/// The tabs of the equipment polish window, in their order; Count is the number of tabs.
/// </summary>
public enum PolishViewType
{
    Vitalize,
    Enchant,
    Evalute,
    Combine,
    Disintegrate,
    Forge,
    Legacy,
    Count,
}

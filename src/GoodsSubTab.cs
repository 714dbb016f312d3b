/// <summary>
/// The sub tabs of a mall shop, indexing its tab goods lists.
/// </summary>
public enum GoodsSubTab
{
    Tab1 = 0,
    Tab2,
    Tab3,
    Tab4,
    Tab5,
    UnKnown,
}

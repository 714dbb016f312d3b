/// <summary>
/// The sale mark of mall goods (PBGoodsTmpl.sale_tag); 0 is none.
/// </summary>
public enum GoodsSaleTag
{
    New = 1,
    HotSale,
    Promotion,
    Recommend,
}

namespace Common
{
    /// <summary>
    /// The NPC shops, indexing TradeManager's shop names and branches; ShopCount is their number.
    /// </summary>
    public enum ShopType
    {
        ShopBegin = 0,
        TST_NPC = ShopBegin,
        ShopType0 = ShopBegin,
        ShopType1,
        ShopType2,
        ShopCount,
    }
}

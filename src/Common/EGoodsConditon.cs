namespace Common
{
    /// <summary>
    /// The kind of a mall goods condition; 0 is no condition.
    /// </summary>
    public enum EGoodsConditon
    {
        CharLevel = 1,
        VipLevel,
        ImmortalLevel,
        ImmortalShopLevel,
    }
}

namespace Common
{
    /// <summary>What a price is paid in.</summary>
    public enum TConsumeType
    {
        None,
        BoundMoney,
        UnBoundMoney,
        BoundYuanBao,
        UnBoundYuanBao,
        LingQi,
        ZhenQi,
        Horn,
    }
}

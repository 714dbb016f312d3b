namespace Common
{
    /// <summary>
    /// How mall goods are bought; the name goes in the show args of the flower window.
    /// </summary>
    public enum BuyType
    {
        Gift,
    }
}

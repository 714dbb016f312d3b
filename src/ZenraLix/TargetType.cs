namespace ZenraLix
{
    /// <summary>
    /// What a target slot action aims at; it travels in 2 bits.
    /// </summary>
    public enum TargetType
    {
    }
}

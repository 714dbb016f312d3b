namespace Common
{
    /// <summary>Bits of DebugLog.DebugMonmentFilter; None is never logged.</summary>
    public enum DebugMonmentType
    {
        None = 0,
    }
}

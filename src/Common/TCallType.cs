namespace Common
{
    /// <summary>
    /// The ways of calling a pet: the four of the call window, then ten perfect calls at once.
    /// </summary>
    public enum TCallType
    {
        CallNormal,
        CallRemarkable,
        CallPerfect,
        CallBest,
        CallTenPerfect,
        CallTypeCount,
    }
}

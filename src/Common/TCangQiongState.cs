namespace Common
{
    /// <summary>
    /// The state byte of DUNGN:CQ_STATE for a sky fight (CangQiong) activity. The other names are
    /// the ones some windows use for the same states.
    /// </summary>
    public enum TCangQiongState
    {
        Unknown = 0,
        ApplyMatching = 1,
        MatchSuccess = 2,
        MatchEnd = 3,

        ECQS_NONE = Unknown,
        TCANGQIONG_CAN_JOIN = Unknown,
        InMatching = ApplyMatching,
        TCQS_WAITING = ApplyMatching,
    }
}

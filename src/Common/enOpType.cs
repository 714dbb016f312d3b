namespace Common
{
    /// <summary>
    /// PBQuestChangeResponse.op_type: how the quest list of the message changes the client's list.
    /// </summary>
    public enum enOpType
    {
        enINIT = 0,
        enAPPEND = 1,
        enDELETE = 2,
        enMODIFY = 3,
    }
}

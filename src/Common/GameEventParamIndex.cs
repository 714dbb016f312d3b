namespace Common
{
    /// <summary>
    /// Parameter positions of the enLoadCfgErr event: the message, then whether to quit.
    /// </summary>
    public enum GameEventParamIndex
    {
        GE_LoadError_Msg,
        GE_LoadError_State,
    }
}

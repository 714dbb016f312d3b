namespace ZenraLix
{
    /// <summary>
    /// State of the connection. The states after State_Connected are the ways it ended.
    /// </summary>
    public enum NetState
    {
        NS_Null,
        State_Initialized,
        State_Connected,
        State_ConnectFailed,
        State_ClientClose,
        State_DisconTimeout,
        State_DisconRecvErr1,
        State_DisconRecvErr2,
        State_DisconSendErr1,
        State_DisconSendErr2,
    }
}

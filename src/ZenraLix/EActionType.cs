namespace ZenraLix
{
    /// <summary>
    /// Type codes of the actions that have no constant of their own in Action.
    /// </summary>
    public enum EActionType
    {
        AT_RPC = Action.ACTION_RPC_CODE,
        AT_STRING = Action.ACTION_NAME_STRING,
        AT_TARGETSLOT = Action.ACTION_TARGET_SLOT_CODE,
        AT_TARGETPOS = Action.ACTION_TARGET_POS,
    }
}

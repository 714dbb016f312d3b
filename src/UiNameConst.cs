//窗口名（GameUIManager.SetUIScripts的键）
public static class UiNameConst
{
    /// <summary>
    /// Each value is the same as its constant's name, so the identifier and the key are always the
    /// same string.
    /// </summary>
    public const string PAT_Activity = "PAT_Activity";
    public const string PAs_NewServerActivity = "PAs_NewServerActivity";
    public const string PIR_InviteRule = "PIR_InviteRule";
}

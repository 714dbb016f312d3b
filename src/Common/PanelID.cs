/*
 * Window name constants; PAw_Award holds the same string as WindowID.WID_AWARD.
 */
namespace Common
{
    //窗口名（GameUIManager.SetUIScripts的键）
    public static class PanelID
    {
        public const string PAw_Award = "PAw_Award";
        public const string PDS_DungeonInformation = "PDS_DungeonInformation";
        public const string PFR_FirstRecharge = "PFR_FirstRecharge";
    }
}

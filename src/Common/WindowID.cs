/*
 * Window name constants, each string equal to its constant name except WID_AWARD. WID_AWARD names
 * the award window PAw_Award, the same string as PanelID.PAw_Award, so both constants open one
 * window.
 */
namespace Common
{
    //窗口名（GameUIManager.SetUIScripts的键）
    public static class WindowID
    {
        public const string MainWindow = "MainWindow";
        public const string PCC_Calculate = "PCC_Calculate";
        public const string PCF_CalculateFail = "PCF_CalculateFail";
        public const string PES_EquipSuggestion = "PES_EquipSuggestion";
        public const string PGM_GuideMessage = "PGM_GuideMessage";
        public const string PNF_NewFunction = "PNF_NewFunction";
        public const string PSG_StoryGuide = "PSG_StoryGuide";
        public const string PSt_Story = "PSt_Story";
        public const string WID_AWARD = "PAw_Award";
    }
}

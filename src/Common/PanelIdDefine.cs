/*
 * More window name constants, each string equal to its own constant name.
 */
namespace Common
{
    //窗口名（GameUIManager.SetUIScripts的键）
    public static class PanelIdDefine
    {
        public const string PPE_PetEffect = "PPE_PetEffect";
        public const string PPS_PetSelect = "PPS_PetSelect";
        public const string PZD_ZhenfaDemotion = "PZD_ZhenfaDemotion";
    }
}

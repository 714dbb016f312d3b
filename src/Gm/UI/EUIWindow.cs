/*
 * Window name constants, each equal to its own identifier's text.
 */
namespace Gm.UI
{
    //窗口名（GameUIManager.SetUIScripts的键）
    public static class EUIWindow
    {
        public const string PLS_LoadScene = "PLS_LoadScene";
        public const string PLo_Login = "PLo_Login";
    }
}

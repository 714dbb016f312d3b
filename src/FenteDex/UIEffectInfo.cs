/*
 * One entry of the UI effect settings, kept entirely as strings. The flags default to "false" and
 * the offsets to "0".
 */
namespace FenteDex
{
    //界面特效配置的一项：mEffectsName是粒子名；mForceUseUIObj时挂在窗口mUIName的子物体mUIObj上
    public class UIEffectInfo
    {
        public string mName;
        public string mEffectsName;
        public string mUIName;
        public string mUIObj;
        public string mForceUseUIObj = "false";
        public string mIsLoop = "false";
        public string mOffsetX = "0";
        public string mOffsetY = "0";
        public string mOffsetZ = "0";
    }
}

/*
 * Reads UI effect entries from an XML string into a list and looks them up by configuration name
 * or by effect name. A lookup returns the first match in file order, or null.
 */
using System.Collections.Generic;
using System.Xml;

namespace FenteDex
{
    /// <summary>
    /// 界面特效配置（ui_effects_config.xml）：&lt;UIEffects&gt;&lt;Effect Name="" EffectsName="" UIName="" UIObj=""
    /// ForceUseUIObj="false" IsLoop="false" OffsetX="0" OffsetY="0" OffsetZ="0"/&gt;&lt;/UIEffects&gt;
    /// </summary>
    public class GameUIEffectsManager : Singleton<GameUIEffectsManager>
    {
        private List<UIEffectInfo> mInfos = new List<UIEffectInfo>();

        public void LoadUIEffectsConfig(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // The list is cleared only after LoadXml has parsed, so malformed XML throws and the
            // previous entries stay.
            mInfos.Clear();
            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Effect"))
            {
                UIEffectInfo info = new UIEffectInfo();
                info.mName = e.GetAttribute("Name");
                info.mEffectsName = e.GetAttribute("EffectsName");
                info.mUIName = e.GetAttribute("UIName");
                // UIObj is null when absent. The optional attributes below are assigned only when
                // present, so UIEffectInfo's defaults stay otherwise, and every value is stored as
                // the string read.
                info.mUIObj = e.HasAttribute("UIObj") ? e.GetAttribute("UIObj") : null;
                if (e.HasAttribute("ForceUseUIObj")) info.mForceUseUIObj = e.GetAttribute("ForceUseUIObj");
                if (e.HasAttribute("IsLoop")) info.mIsLoop = e.GetAttribute("IsLoop");
                if (e.HasAttribute("OffsetX")) info.mOffsetX = e.GetAttribute("OffsetX");
                if (e.HasAttribute("OffsetY")) info.mOffsetY = e.GetAttribute("OffsetY");
                if (e.HasAttribute("OffsetZ")) info.mOffsetZ = e.GetAttribute("OffsetZ");
                mInfos.Add(info);
            }
        }

        //按配置名找
        public UIEffectInfo GetUIEffectInfo(string name)
        {
            // When names repeat, the earliest entry wins.
            return mInfos.Find(delegate(UIEffectInfo i) { return i.mName == name; });
        }

        //按粒子名找
        public UIEffectInfo GetUIEffectInfo1(string effectsName)
        {
            return mInfos.Find(delegate(UIEffectInfo i) { return i.mEffectsName == effectsName; });
        }
    }
}

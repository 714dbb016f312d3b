/*
 * Maps window names to a UILayerLevel read from XML. When a window is created, its level is passed
 * to GameUIManager.SetUILayer; windows not in the map are left as they are.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Common;
using UnityEngine;

namespace FenteDex
{
    /// <summary>
    /// 窗口层级配置（ui_layer_config.xml）：&lt;UILayers&gt;&lt;Window Name="窗口名" Level="Level_1"/&gt;&lt;/UILayers&gt;，
    /// 窗口生成时按它设置面板的depth。
    /// </summary>
    public class GameUILayerManager : Singleton<GameUILayerManager>
    {
        private Dictionary<string, UILayerLevel> mLayers = new Dictionary<string, UILayerLevel>();

        public void LoadUILayerConfig(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            mLayers.Clear();
            foreach (XmlElement e in doc.DocumentElement.GetElementsByTagName("Window"))
            {
                // Enum.Parse is case-sensitive and throws on a name that is not a UILayerLevel,
                // which leaves the already-cleared map partly filled. A repeated window name keeps
                // its last level.
                mLayers[e.GetAttribute("Name")] = (UILayerLevel)Enum.Parse(typeof(UILayerLevel), e.GetAttribute("Level"));
            }
        }

        public void SetUILayer(GameObject window)
        {
            UILayerLevel level;
            // The lookup uses the GameObject's name exactly as it is.
            if (window != null && mLayers.TryGetValue(window.name, out level))
            {
                GameUIManager.SetUILayer(window, level);
            }
        }

        public void Clear()
        {
            mLayers.Clear();
        }
    }
}

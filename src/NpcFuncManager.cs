/*
 * Maps NPC function events to window names read from an XML config. When an event fires, it hides
 * the NPC window and shows the mapped one.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using FenteDex;

/// <summary>
/// What each NPC function event does (npc_function: &lt;function event="" window=""/&gt;): it opens
/// its window.
/// </summary>
public class NpcFuncManager : Singleton<NpcFuncManager>
{
    private Dictionary<string, string> mWindows = new Dictionary<string, string>();

    public void Init()
    {
    }

    public void Load(byte[] bytes)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Encoding.UTF8.GetString(bytes));
        // Load replaces the whole map; when an event attribute repeats, the last window named
        // wins.
        mWindows.Clear();
        foreach (XmlElement func in doc.GetElementsByTagName("function"))
        {
            mWindows[func.GetAttribute("event")] = func.GetAttribute("window");
        }
    }

    public void NpcFuncEvent(string eventName)
    {
        string window;
        // Unknown or empty events, and events mapped to an empty window, do nothing.
        if (!string.IsNullOrEmpty(eventName) && mWindows.TryGetValue(eventName, out window) && !string.IsNullOrEmpty(window))
        {
            GameUIManager.instance.ShowWindow("PNP_NPC", false);
            GameUIManager.instance.ShowWindow(window, true);
        }
    }

    public void NpcFunctionFire(string eventName)
    {
        NpcFuncEvent(eventName);
    }
}

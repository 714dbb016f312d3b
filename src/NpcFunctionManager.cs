/*
 * Loads each NPC's function list from XML, keyed by the NPC's sheet name, and answers for the
 * currently selected NPC. Every lookup goes through GetCurrentNpcName, which returns an empty
 * string when nothing is selected. In that case no list is found unless the config has an NPC with
 * an empty name.
 */
using System.Collections.Generic;
using System.Xml;
using FenteDex;

/// <summary>
/// The functions of each NPC (npc_function_config: &lt;npc name="sheet name"&gt;&lt;func
/// description="" event="" level="" switch="on|off" atlas="" sprite=""/&gt;...&lt;/npc&gt;); the
/// current NPC is the one the user has selected.
/// </summary>
public class NpcFunctionManager : Singleton<NpcFunctionManager>
{
    private Dictionary<string, List<NpcFuncItem>> mFunctions = new Dictionary<string, List<NpcFuncItem>>();

    public void LoadNpcFunctionConfig(string xml)
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        mFunctions.Clear();
        foreach (XmlElement npc in doc.GetElementsByTagName("npc"))
        {
            List<NpcFuncItem> list = new List<NpcFuncItem>();
            foreach (XmlElement func in npc.GetElementsByTagName("func"))
            {
                NpcFuncItem item = new NpcFuncItem();
                item.Description = func.GetAttribute("description");
                item.Event = func.GetAttribute("event");
                item.RequestLevel = func.GetAttribute("level");
                // A func without a switch attribute counts as on; other missing attributes read as
                // empty strings.
                item.Switch = func.HasAttribute("switch") ? func.GetAttribute("switch") : "on";
                item.mAltas = func.GetAttribute("atlas");
                item.mSprite = func.GetAttribute("sprite");
                list.Add(item);
            }
            // A repeated npc name replaces the earlier list.
            mFunctions[npc.GetAttribute("name")] = list;
        }
    }

    public string GetCurrentNpcName()
    {
        NPCEntity npc = Singleton<EntityManager>.GetInstance().GetSelectNPC();
        return npc == null || npc.getSheetID() == null ? string.Empty : npc.getSheetID().Name;
    }

    public List<NpcFuncItem> GetCurrentNpcFuncList()
    {
        List<NpcFuncItem> list;
        // Returns null, not an empty list, when the current NPC has no entry.
        return mFunctions.TryGetValue(GetCurrentNpcName(), out list) ? list : null;
    }

    public int GetFunctionNumber()
    {
        List<NpcFuncItem> list = GetCurrentNpcFuncList();
        return list == null ? 0 : list.Count;
    }
}

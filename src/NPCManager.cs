using System.Collections.Generic;
using FenteDex;
using ZenraLix;
using ZentaRix;

/// <summary>
/// What the server tells of the NPCs (MSG_NPCInfo_Response): where each is and what it says, by
/// alias.
/// </summary>
public class NPCManager : Singleton<NPCManager>
{
    private Dictionary<uint, PBNPCInfo> mInfos = new Dictionary<uint, PBNPCInfo>();

    public void OnNPCInfoResponse(ref BitMemStream msg)
    {
        PBNPCInfoList list = msg.ReadPB<PBNPCInfoList>();
        foreach (PBNPCInfo info in list.npc_info)
        {
            mInfos[info.npc_alias] = info;
        }
    }

    public PBNPCInfo GetNPCInfoByAlias(uint alias)
    {
        PBNPCInfo info;
        return mInfos.TryGetValue(alias, out info) ? info : null;
    }
}

using System.Collections.Generic;
using FenteDex;
using ZenraLix;

/// <summary>
/// Group war (IMBATTLE:SET_BATTLE) state. Windows ask only which group holds (captured) a
/// dungeon, so the lords are kept; the other sub-messages have no reader in the client.
/// </summary>
public class IMBattleManager : Singleton<IMBattleManager>
{
    private Dictionary<uint, string> mLords = new Dictionary<uint, string>();

    public void Clear()
    {
        mLords.Clear();
    }

    /// <summary>
    /// The name of the group holding the dungeon of that sheet id; false when none holds it.
    /// </summary>
    public bool GetGroupCaptureName(uint sheetId, out string groupName)
    {
        return mLords.TryGetValue(sheetId, out groupName);
    }

    /// <summary>
    /// All lords: a count, then each dungeon sheet id and its group's name.
    /// </summary>
    public void OnImpulseBattleLord(ref BitMemStream impulse)
    {
        mLords.Clear();
        ushort count = 0;
        impulse.Serial(ref count);
        for (int i = 0; i < count; i++)
        {
            uint sheetId = 0;
            string groupName = string.Empty;
            impulse.Serial(ref sheetId);
            impulse.SerialUnicodeString(ref groupName);
            mLords[sheetId] = groupName;
        }
    }

    public void OnImpulseApplyRank(ref BitMemStream impulse) { }
    public void OnImpulseBattleMembers(ref BitMemStream impulse) { }
    public void OnImpulseBattlePVPInfo(ref BitMemStream impulse) { }
    public void OnImpulseSyncBattlePVPInfo(ref BitMemStream impulse) { }
    public void OnImpulseIMBattleReward(ref BitMemStream impulse) { }
    public void OnImpulseIMBattleSetMemeber(ref BitMemStream impulse) { }
    public void OnImpulseIMBattleDeleteMember(ref BitMemStream impulse) { }
    public void OnImpulseIMBattleAddMember(ref BitMemStream impulse) { }
    public void OnImpulseKillInfos(ref BitMemStream impulse) { }
}

using System.Collections.Generic;
using Common;
using FenteDex;
using ZenraLix;

/// <summary>
/// The buildings of the user's group: each one's level and the seconds left until its upgrade is
/// done (counted down by OnUpdate). mOnBuildChanged runs when the server changes them.
/// </summary>
public class GroupBuildingManager : Singleton<GroupBuildingManager>
{
    public Common.VoidDelegate mOnBuildChanged;

    private Dictionary<EGroupBuildingType, uint> mLevels = new Dictionary<EGroupBuildingType, uint>();
    private Dictionary<EGroupBuildingType, float> mCoolDowns = new Dictionary<EGroupBuildingType, float>();

    public void Init()
    {
        Clear();
    }

    public void Clear()
    {
        mLevels.Clear();
        mCoolDowns.Clear();
    }

    public void SendBuildInfo()
    {
        T3MsgHandle.MsgGroup.SendBuildInfo();
    }

    public uint GetLevelByBuildingType(EGroupBuildingType type)
    {
        uint level = 0;
        mLevels.TryGetValue(type, out level);
        return level;
    }

    public bool IsBuildLevelHigherThanZero(EGroupBuildingType type)
    {
        return GetLevelByBuildingType(type) > 0;
    }

    public float GetCoolDown(EGroupBuildingType type)
    {
        float seconds = 0;
        mCoolDowns.TryGetValue(type, out seconds);
        return seconds;
    }

    public void OnUpdate(float deltaTime)
    {
        foreach (EGroupBuildingType type in new List<EGroupBuildingType>(mCoolDowns.Keys))
        {
            mCoolDowns[type] = UnityEngine.Mathf.Max(0, mCoolDowns[type] - deltaTime);
        }
    }

    /// <summary>
    /// A count (32 bits), then for each building its type, level and upgrade seconds left.
    /// </summary>
    public void ReceiveBuildInfo(ref BitMemStream stream)
    {
        uint count = 0;
        stream.Serial(ref count);
        for (int i = 0; i < count; i++)
        {
            ReadBuild(ref stream);
        }
        Changed();
    }

    /// <summary>
    /// One building after its upgrade started: type, level, upgrade seconds left.
    /// </summary>
    public void ReceiveLevelUpBuild(ref BitMemStream stream)
    {
        ReadBuild(ref stream);
        Changed();
    }

    /// <summary>
    /// The building (type, 32 bits) whose upgrade wait was bought off.
    /// </summary>
    public void ReceiKillBuildCd(ref BitMemStream stream)
    {
        uint type = 0;
        stream.Serial(ref type);
        mCoolDowns[(EGroupBuildingType)type] = 0;
        Changed();
    }

    private void ReadBuild(ref BitMemStream stream)
    {
        uint type = 0;
        uint level = 0;
        uint seconds = 0;
        stream.Serial(ref type);
        stream.Serial(ref level);
        stream.Serial(ref seconds);
        mLevels[(EGroupBuildingType)type] = level;
        mCoolDowns[(EGroupBuildingType)type] = seconds;
    }

    private void Changed()
    {
        if (mOnBuildChanged != null)
        {
            mOnBuildChanged();
        }
    }
}

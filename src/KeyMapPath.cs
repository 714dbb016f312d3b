using System.Collections.Generic;
using UnityEngine;
using FenteDex;

/// <summary>
/// The way between maps: on each map, the teleport NPC to take and its menu entry.
/// </summary>
public class KeyMapPath
{
    public class TpInfo
    {
        public ushort mMapId;
        public Vector3 mPos;
        public uint mNpcId;
        public byte mMenuIndex;
    }

    public List<TpInfo> mTpList = new List<TpInfo>();

    /// <summary>
    /// The teleport to take on the current map, or null.
    /// </summary>
    public TpInfo GetTargetPos()
    {
        ushort mapId = Singleton<GameClient>.GetInstance().MapID;
        for (int i = 0; i < mTpList.Count; ++i)
        {
            if (mTpList[i].mMapId == mapId)
            {
                return mTpList[i];
            }
        }
        return null;
    }
}

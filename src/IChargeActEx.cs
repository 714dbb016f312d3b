using System.Collections.Generic;
using Common;

/// <summary>
/// A timed charge activity of the server: its time, text, the player's charge so far and its tiers.
/// </summary>
public class IChargeActEx : IEventBase
{
    public uint mId;
    public TActivityTypeEx mType;
    public long mStartTime;
    public long mEndTime;
    public string mDesc;
    public int mChargeSum;
    public List<CChargeActExContent> mContent = new List<CChargeActExContent>();

    public uint GetID()
    {
        return mId;
    }

    public new TActivityTypeEx GetType()
    {
        return mType;
    }
}

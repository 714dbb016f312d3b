using System.Collections.Generic;

/// <summary>
/// One tier of a charge activity: the charge it needs (mValue), the present (mSubId) that holds
/// its rewards, and its text.
/// </summary>
public class CChargeActExContent
{
    public uint mSubId;
    public int mValue;
    public string mDesc;
    public List<SItemInfo> mRewardList = new List<SItemInfo>();
}

using T3Sheets;

/// <summary>
/// One dungeon of a chapter label with the player's record from the server: locked until the
/// server lists it, clears, best star, the lord (capturer) and whether the first-clear reward was
/// taken.
/// </summary>
public class DungeonDetail
{
    public DungeonSheet StaticSheet;
    public int ClearanceTimes;
    public int BestStar;
    public ulong LordIUId;
    public string LordIUName = string.Empty;
    public bool mRewardGot;

    private string mBackgroundPic;
    private bool mLocked = true;

    public DungeonDetail(DungeonSheet sheet, string backgroundPic)
    {
        StaticSheet = sheet;
        mBackgroundPic = backgroundPic;
    }

    public void SetLocked(bool locked)
    {
        mLocked = locked;
    }

    public bool IsLocked()
    {
        return mLocked;
    }

    public string GetBackgroundPic()
    {
        return mBackgroundPic;
    }

    public int GetScoreStar()
    {
        return BestStar;
    }

    /// <summary>
    /// The first-clear reward is waiting: cleared and not taken yet.
    /// </summary>
    public bool HasFirstReward()
    {
        return ClearanceTimes > 0 && !mRewardGot;
    }
}

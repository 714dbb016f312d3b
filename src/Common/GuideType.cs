namespace Common
{
    /// <summary>
    /// A guide's bit in UIUseFlag and its id in DEBUG:GUIDE_USE.
    /// </summary>
    public enum GuideType
    {
        DaZhaoBegin = 15,
        Xilian = 16,
        JianDing = 17,
        FenJie = 18,
        DuanZao = 19,
        HeCheng = 20,
        JiCheng = 22,
        XiangQian = 23,
        GemTransform = 31,
        FriendPanel = 32,
        FriendInvite = 33,
    }
}

namespace Common
{
    /// <summary>
    /// How the friend chat window was opened.
    /// </summary>
    public enum FriendChatOpenType
    {
        Unknow = 0,
        FriendBtnClick,
        PrivateBtnClick,
    }
}

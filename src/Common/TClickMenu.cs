/*
 * Menu entries numbered implicitly from zero, PrivateChat first and ClearChatInfo last at eight.
 */
namespace Common
{
    //玩家菜单项的功能
    public enum TClickMenu
    {
        PrivateChat,
        Friend,
        LookInfo,
        Challenge,
        GiveFlower,
        VisitFriend,
        TeamInvite,
        Blacklist,
        ClearChatInfo,
    }
}

/// <summary>
/// The friend window's lists, as the server names them in friend changes.
/// </summary>
public enum FriendListType
{
    Unknow = 0,
    Friend,
    Approve,
    Blacklist,
}

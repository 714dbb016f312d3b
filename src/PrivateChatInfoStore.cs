/*
 * Keeps private chat records per friend id in a static map for the life of the process. Save and
 * load both copy the list itself, so callers never hold the stored list.
 */
using System.Collections.Generic;

//私聊记录，按好友id保存，本次登录内有效
static class PrivateChatInfoStore
{
	private static Dictionary<ulong, List<UIFriendChat.UIChatInfo>> mStore = new Dictionary<ulong, List<UIFriendChat.UIChatInfo>>();

	public static void SaveChatInfo(ulong friendId, List<UIFriendChat.UIChatInfo> infos)
	{
		mStore[friendId] = new List<UIFriendChat.UIChatInfo>(infos);
	}

	public static List<UIFriendChat.UIChatInfo> LoadChatInfo(ulong friendId)
	{
		List<UIFriendChat.UIChatInfo> infos;
		return mStore.TryGetValue(friendId, out infos) ? new List<UIFriendChat.UIChatInfo>(infos) : null;
	}

	public static void ClearChatInfo(ulong friendId)
	{
		mStore.Remove(friendId);
	}
}

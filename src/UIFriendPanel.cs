/*
 * Drives the friends window: pending requests, the friend list, recent chats, a blacklist, and two
 * invite-reward tabs. Awake finds each widget by its child path, hides the template row of each
 * grid and subscribes to client events. OnRemove drops those subscriptions again. Tab clicks start
 * coroutines that hide every pooled row and then refill the grid a few rows per frame from
 * FriendManager data. Add and delete events patch single rows in place. The nested item classes
 * bind one row's widgets to a FriendInfo or a reward entry, and they share the panel's static
 * string builder and approve grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Common;
using FenteDex;
using T3MsgHandle;
using UnityEngine;

public class UIFriendPanel : GameUIPanelBase
{
	/// <summary>
	/// Rows per page for the friend and recent lists. Page p shows source indices p*10 up to
	/// (p+1)*10-1.
	/// </summary>
	private const int SHOW_FRIEND_NUMBER = 10;

	/// <summary>
	/// Scratch builder shared by every row's SetValue. Each user sets Length to 0 before appending,
	/// so nothing carries over between rows.
	/// </summary>
	protected static StringBuilder mStrBuilder = new StringBuilder(32);

	private GameObject mWindow;

	/// <summary>
	/// Scratch slot that each NGUITools.AddChild call overwrites. It holds only the most recent
	/// clone, so the clone must be wrapped in an item before the next call.
	/// </summary>
	private GameObject mCacheObj;

	private GameObject mFBCacheObj;

	/// <summary>
	/// Static so that nested UIApproveItem rows can reposition the grid after hiding themselves,
	/// without a reference back to the panel.
	/// </summary>
	public static ExUIGrid mApproveGrid;

	private GameObject mApprovePrefab;

	private ExUIGrid mFriendGrid;

	private GameObject mFriendPrefab;

	private ExUIGrid mLastChatGrid;

	private GameObject mLastChatPrefab;

	private ExUIGrid mBlacklistGrid;

	private GameObject mBlacklistPrefab;

	private UILabel mFindInputLabel;

	private UILabel mFriendNumLabel;

	private UILabel mFriendNumLabelOne;

	private UILabel mFriendNumLabelTwo;

	private UILabel mFriendNumLabelThree;

	private ExUITab mFriendTab;

	private ExUITab mApproveTab;

	private UILabel mApproveUILabel;

	private UISprite mApproveUISprite;

	private UILabel mFriendUILabel;

	private UILabel mRecentUILabel;

	private UILabel mGetEnergyLabel;

	private ExUIRichLabel mVipGetCount;

	private UILabel mGiveEnergyLabel;

	private ExUIRichLabel mVipGiveCount;

	private ExUIButton mGetEnergyBtn;

	private ExUITab mInviteTab;

	private ExUIGrid mInviteGrid;

	private GameObject mInvitePrefab;

	private ExUIButton mGetGiftBtn;

	private ExUIButton mGenCodeBtn;

	private ExUIButton mShareBtn;

	private UILabel mInputCodeLbl;

	private UILabel mMyCodeLbl;

	private UILabel mExpireLbl;

	private ExUIGrid mFBInviteGrid;

	private GameObject mFBInvitePrefab;

	private ExUIButton mFBLogin;

	private ExUIRichLabel mFBInviteNum;

	private ExUIButton mFBDoInvite;

	private ExUIButton mFBDoPost;

	private ExUIButton mFBDoLike;

	/// <summary>
	/// Row that shows a find-by-ID result. It sits in the approve grid but is kept out of
	/// mUIApproveItemList, so ClearAllItem, FlushRedIcon and the reuse scan in AddApproveItem all
	/// skip it.
	/// </summary>
	private UIApproveItem mFindFriendItem;

	private List<UIApproveItem> mUIApproveItemList;

	private List<UIFriendItem> mUIFriendItemList;

	private List<UIFriendItem> mUILastChatItemList;

	private List<UIFriendItem> mUIBlacklistItemList;

	private List<InviteItem> mUIInviteItemList;

	/// <summary>
	/// One pager shared by the friend and recent tabs. Switching to either tab resets its page
	/// index.
	/// </summary>
	private PageInfo mPageInfo = new PageInfo();

	private GameObject mFriendListObj;

	/// <summary>
	/// Local position of the friend scroll view, captured in Awake. Page changes spring the view
	/// back to it so a new page starts at the top.
	/// </summary>
	private Vector3 mFriendListPos;

	private GameObject mRecentListObj;

	private Vector3 mRecentListPos;

	private List<InviteItem> mFBInviteItemList;

	public UIFriendPanel()
	{
	}

	private void Awake()
	{
		// Every widget below is looked up by path under Anchor/Window. A renamed node gives a null
		// lookup, and most uses are null-guarded for that reason.
		mWindow = ObjectCommon.GetChild(base.gameObject, "Anchor/Window");
		mApproveGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "examin/sv2/ExUIGrid");
		mApprovePrefab = ObjectCommon.GetChild(mWindow, "examin/sv2/ExUIGrid/it0");
		// The it0 child is only a template for cloning. Hiding it keeps it out of the grid, and
		// because clones copy its inactive state, new rows stay hidden until SetValue activates
		// them.
		ObjectCommon.SetObjActive(mApprovePrefab, false);
		mFriendGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "list/sv1/ExUIGrid");
		mFriendPrefab = ObjectCommon.GetChild(mWindow, "list/sv1/ExUIGrid/it0");
		ObjectCommon.SetObjActive(mFriendPrefab, false);
		// The friend and recent scroll views are cached together with their starting positions for
		// SpringExPanel in the paging handlers.
		mFriendListObj = ObjectCommon.GetChild(mWindow, "list/sv1");
		if (mFriendListObj != null)
		{
			mFriendListPos = mFriendListObj.transform.localPosition;
		}
		mLastChatGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "recent/sv1/ExUIGrid");
		mLastChatPrefab = ObjectCommon.GetChild(mWindow, "recent/sv1/ExUIGrid/it0");
		ObjectCommon.SetObjActive(mLastChatPrefab, false);
		mRecentListObj = ObjectCommon.GetChild(mWindow, "recent/sv1");
		if (mRecentListObj != null)
		{
			mRecentListPos = mRecentListObj.transform.localPosition;
		}
		mBlacklistGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "backlist/sv1/ExUIGrid");
		mBlacklistPrefab = ObjectCommon.GetChild(mWindow, "backlist/sv1/ExUIGrid/it0");
		ObjectCommon.SetObjActive(mBlacklistPrefab, false);
		ExUIButton button = ObjectCommon.GetChildExUIButton(mWindow, "lv0/back1/b_close");
		if (button != null)
		{
			button.OnButtonClick = OnCloseClick;
		}
		button = ObjectCommon.GetChildExUIButton(mWindow, "examin/b_make");
		if (button != null)
		{
			button.OnButtonClick = OnFindClick;
		}
		mFriendTab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_list");
		if (mFriendTab != null)
		{
			mFriendTab.OnClickHandler = OnFriendTabClick;
		}
		mApproveTab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_examin");
		if (mApproveTab != null)
		{
			mApproveTab.OnClickHandler = OnApproveTabClick;
		}
		ExUITab tab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_recent");
		if (tab != null)
		{
			tab.OnClickHandler = OnLastChatTabClick;
		}
		tab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_invite");
		if (tab != null)
		{
			tab.OnClickHandler = OnInviteTabClick;
		}
		tab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_backlist");
		if (tab != null)
		{
			tab.OnClickHandler = OnBlacklistTabClick;
		}
		button = ObjectCommon.GetChildExUIButton(mWindow, "list/b1");
		if (button != null)
		{
			button.OnButtonClick = OnFriendPrePageClicked;
		}
		button = ObjectCommon.GetChildExUIButton(mWindow, "list/b2");
		if (button != null)
		{
			button.OnButtonClick = OnFriendNextPageClicked;
		}
		button = ObjectCommon.GetChildExUIButton(mWindow, "recent/b1");
		if (button != null)
		{
			button.OnButtonClick = OnRecentPrePageClicked;
		}
		button = ObjectCommon.GetChildExUIButton(mWindow, "recent/b2");
		if (button != null)
		{
			button.OnButtonClick = OnRecentNextPageClicked;
		}
		tab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_FBinvite");
		if (tab != null)
		{
			tab.OnClickHandler = OnFBInviteTabClick;
		}
		// Clones the hidden approve template once to make the search-result row. It stays inactive
		// until OnFindFriend fills it.
		if (mApprovePrefab != null)
		{
			mCacheObj = NGUITools.AddChild(mApproveGrid.gameObject, mApprovePrefab);
			if (mCacheObj != null)
			{
				mFindFriendItem = new UIApproveItem();
				mFindFriendItem.InitItem(mCacheObj);
			}
		}
		mFindInputLabel = ObjectCommon.GetChildUILabel(mWindow, "examin/Nameinput/l1");
		mUIInviteItemList = new List<InviteItem>();
		mFBInviteItemList = new List<InviteItem>();
		// Looked up here a second time from the same tab path that was bound to OnInviteTabClick
		// above.
		mInviteTab = ObjectCommon.GetChildExUITab(mWindow, "lv0/tabs/t_invite");
		ExUIRichLabel tipLabel = ObjectCommon.GetChildRichLabel(mWindow, "invite/b2/$l1");
		if (tipLabel != null)
		{
			tipLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("libaotitle_tip");
		}
		ExUIButton ruleButton = ObjectCommon.GetChildExUIButton(mWindow, "invite/b1");
		if (ruleButton != null)
		{
			ruleButton.OnButtonClick = OnInviteRuleClick;
		}
		mInviteGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "invite/sv4/ExUIGrid");
		mFBInviteGrid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "FBinvite/sv4/ExUIGrid");
		mInvitePrefab = ObjectCommon.GetChild(mWindow, "invite/sv4/ExUIGrid/it0");
		ObjectCommon.SetObjActive(mInvitePrefab, false);
		mFBInvitePrefab = ObjectCommon.GetChild(mWindow, "FBinvite/sv4/ExUIGrid/it0");
		// Unlike the other templates, the FB template is null-checked before it is hidden.
		if (mFBInvitePrefab != null)
		{
			ObjectCommon.SetObjActive(mFBInvitePrefab, false);
		}
		mGetGiftBtn = ObjectCommon.GetChildExUIButton(mWindow, "invite/get/b_getaward");
		if (null != mGetGiftBtn)
		{
			mGetGiftBtn.OnButtonClick = OnClickGetGift;
		}
		mGenCodeBtn = ObjectCommon.GetChildExUIButton(mWindow, "invite/get/b_make");
		if (null != mGenCodeBtn)
		{
			mGenCodeBtn.OnButtonClick = OnClickGenCode;
		}
		mShareBtn = ObjectCommon.GetChildExUIButton(mWindow, "invite/b_share");
		if (null != mShareBtn)
		{
			mShareBtn.OnButtonClick = OnClickShare;
		}
		mInputCodeLbl = ObjectCommon.GetChildUILabel(mWindow, "invite/get/l7");
		if (null != mInputCodeLbl)
		{
			mInputCodeLbl.text = string.Empty;
		}
		mMyCodeLbl = ObjectCommon.GetChildUILabel(mWindow, "invite/get/l1");
		if (null != mMyCodeLbl)
		{
			mMyCodeLbl.text = string.Empty;
		}
		mExpireLbl = ObjectCommon.GetChildUILabel(mWindow, "invite/get/l5");
		if (null != mExpireLbl)
		{
			mExpireLbl.text = string.Empty;
		}
		mFriendUILabel = ObjectCommon.GetChildUILabel(mWindow, "list/l1");
		if (null != mFriendUILabel)
		{
			mFriendUILabel.text = string.Empty;
		}
		mRecentUILabel = ObjectCommon.GetChildUILabel(mWindow, "recent/l1");
		if (null != mRecentUILabel)
		{
			mRecentUILabel.text = string.Empty;
		}
		mFBLogin = ObjectCommon.GetChildExUIButton(mWindow, "FBinvite/b1");
		if (null != mFBLogin)
		{
			mFBLogin.OnButtonClick = OnClickFBLogin;
		}
		mFBInviteNum = ObjectCommon.GetChildRichLabel(mWindow, "FBinvite/rl1");
		if (null != mFBInviteNum)
		{
			mFBInviteNum.text = string.Empty;
		}
		mFBDoInvite = ObjectCommon.GetChildExUIButton(mWindow, "FBinvite/b2");
		if (null != mFBDoInvite)
		{
			mFBDoInvite.OnButtonClick = OnDoInvite;
		}
		mFBDoPost = ObjectCommon.GetChildExUIButton(mWindow, "FBinvite/b3");
		if (null != mFBDoPost)
		{
			mFBDoPost.OnButtonClick = OnDoPostWall;
		}
		mFBDoLike = ObjectCommon.GetChildExUIButton(mWindow, "FBinvite/b4");
		if (null != mFBDoLike)
		{
			mFBDoLike.OnButtonClick = OnDoLike;
		}
		mUIFriendItemList = new List<UIFriendItem>();
		mUIApproveItemList = new List<UIApproveItem>();
		mUILastChatItemList = new List<UIFriendItem>();
		mUIBlacklistItemList = new List<UIFriendItem>();
		mFriendNumLabel = ObjectCommon.GetChildUILabel(mWindow, "examin/l3");
		mFriendNumLabelOne = ObjectCommon.GetChildUILabel(mWindow, "list/l3");
		mFriendNumLabelTwo = ObjectCommon.GetChildUILabel(mWindow, "seek/l3");
		mFriendNumLabelThree = ObjectCommon.GetChildUILabel(mWindow, "recent/l3");
		mGetEnergyLabel = ObjectCommon.GetChildUILabel(mWindow, "list/power1/tili1");
		mVipGetCount = ObjectCommon.GetChildRichLabel(mWindow, "list/power1/rl1");
		mGiveEnergyLabel = ObjectCommon.GetChildUILabel(mWindow, "list/power2/tili1");
		mVipGiveCount = ObjectCommon.GetChildRichLabel(mWindow, "list/power2/rl1");
		mGetEnergyBtn = ObjectCommon.GetChildExUIButton(mWindow, "list/b_power");
		// The panel-level energy button starts hidden. Per-row energy buttons are driven by
		// UIFriendItem.SetEnergyLabel instead.
		if (mGetEnergyBtn != null)
		{
			mGetEnergyBtn.gameObject.SetActive(false);
		}
		mApproveUILabel = ObjectCommon.GetChildUILabel(mWindow, "lv0/tabs/t_examin/l1");
		if (mApproveUILabel != null)
		{
			mApproveUILabel.text = string.Empty;
		}
		mApproveUISprite = ObjectCommon.GetChildUISprite(mWindow, "lv0/tabs/t_examin/p1");
		if (mApproveUISprite != null)
		{
			mApproveUISprite.gameObject.SetActive(false);
		}
		// Both the couple page and its tab are hidden unconditionally, so that tab can never be
		// reached from this panel.
		GameObject coupleObj = ObjectCommon.GetChild(mWindow, "couple");
		if (coupleObj != null)
		{
			coupleObj.SetActive(false);
		}
		coupleObj = ObjectCommon.GetChild(mWindow, "lv0/tabs/t_couple");
		if (coupleObj != null)
		{
			coupleObj.SetActive(false);
		}
		// Subscriptions live from Awake until OnRemove. GEFriendEnergyChange calls SetData
		// directly, which ignores the event argument, so OnShow can call SetData(null).
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendAdd, OnFriendAdd);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELastChatAdd, OnLastChatAdd);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendDelete, OnFriendDelete);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFindFriendAns, OnFindFriend);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendOnlineStateChange, OnFriendOnlineStateChange);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendEnergyStateChange, OnFriendEnergyStateChange);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendUpperLimitChange, OnFriendUpperLimitChange);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEInviteCodeChange, OnInviteInfoOk);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFBInvteNbUpdate, OnUpdateFBUI);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFBLoginState, OnUpdateFBLogin);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFriendEnergyChange, SetData);
	}

	/// <summary>
	/// Order on each show: ask the server for invite info, hide all pooled rows, sort friends so
	/// paging reads a stable order, then pick the initial tab a frame later in CoroutineShow and
	/// fill the energy labels at once.
	/// </summary>
	public override void OnShow(object showParam = null)
	{
		Singleton<InviteManager>.GetInstance().RequestInviteInfo();
		ClearAllItem();
		Singleton<FriendManager>.GetInstance().SortFriendList();
		StartCoroutine(CoroutineShow());
		SetData(null);
	}

	public override void OnRemove()
	{
		// Nulling these energy widgets makes any later SetData call skip them, because each write
		// is guarded by a null check.
		mGetEnergyLabel = null;
		mVipGetCount = null;
		mGiveEnergyLabel = null;
		mVipGiveCount = null;
		mGetEnergyBtn = null;
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendAdd, OnFriendAdd);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GELastChatAdd, OnLastChatAdd);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendDelete, OnFriendDelete);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFindFriendAns, OnFindFriend);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendOnlineStateChange, OnFriendOnlineStateChange);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendEnergyStateChange, OnFriendEnergyStateChange);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendUpperLimitChange, OnFriendUpperLimitChange);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEInviteCodeChange, OnInviteInfoOk);
		// Dropping the pager means the tab coroutines build a new PageInfo if they run again.
		if (mPageInfo != null)
		{
			mPageInfo = null;
		}
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFBInvteNbUpdate, OnUpdateFBUI);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFBLoginState, OnUpdateFBLogin);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFriendEnergyChange, SetData);
	}

	public override void OnClose()
	{
		// Invite rows are created once per open. Destroying them here and clearing both lists
		// makes the next invite tab click rebuild them from the current reward lists.
		for (int i = 0; i < mUIInviteItemList.Count; i++)
		{
			UnityEngine.Object.Destroy(mUIInviteItemList[i].mParentObj);
		}
		for (int j = 0; j < mFBInviteItemList.Count; j++)
		{
			UnityEngine.Object.Destroy(mFBInviteItemList[j].mParentObj);
		}
		mUIInviteItemList.Clear();
		mFBInviteItemList.Clear();
		// Stops any tab coroutine still adding rows, so none keeps writing into a closing window.
		StopAllCoroutines();
		if (mPageInfo != null)
		{
			mPageInfo.Clear();
		}
	}

	private IEnumerator CoroutineShow()
	{
		// Waits one frame before touching widgets, and a second frame before choosing a tab.
		yield return 0;
		RefreshFriendNumber();
		// If there is no chat info at all, raises GEStopFriendPrompt so listeners can clear their
		// friend notification.
		if (Singleton<FriendChatManager>.GetInstance().GetChatInfoListCount() == 0)
		{
			ClientEvent evt = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEStopFriendPrompt);
			if (evt != null)
			{
				evt.SetID(GameEventID.GEStopFriendPrompt);
			}
		}
		yield return 0;
		// Opens on the approve tab when requests are waiting, otherwise on the friend tab. A null
		// ApproveList leaves both tabs as they are.
		List<FriendInfo> approveInfoList = Singleton<FriendManager>.GetInstance().ApproveList;
		if (approveInfoList != null)
		{
			if (approveInfoList.Count > 0)
			{
				if (mApproveTab != null)
				{
					mApproveTab.pressed = true;
				}
			}
			else if (mFriendTab != null)
			{
				mFriendTab.pressed = true;
			}
		}
	}

	/// <summary>
	/// Rebuilds one page of friends. Example: 23 friends on page index 2 start at i=20 and stop at
	/// 22, which fills 3 rows.
	/// </summary>
	private IEnumerator CoroutineFriendTabClick()
	{
		ClearAllItem();
		List<FriendInfo> friendList = Singleton<FriendManager>.GetInstance().GetSortFriendList();
		if (friendList != null)
		{
			if (mPageInfo == null)
			{
				mPageInfo = new PageInfo();
			}
			// Init gets the total count on every rebuild, so the page text and bounds follow the
			// current list size.
			mPageInfo.Init(friendList.Count, SHOW_FRIEND_NUMBER);
			int curPage = mPageInfo.GetPageIndex();
			int maxCount = (curPage + 1) * SHOW_FRIEND_NUMBER;
			if (mFriendUILabel != null)
			{
				mFriendUILabel.text = mPageInfo.GetPageText(string.Empty);
			}
			for (int i = curPage * SHOW_FRIEND_NUMBER; i < friendList.Count && i < maxCount; i++)
			{
				AddFriendItem(friendList[i], true);
				// The test uses the absolute index, so page 0 yields after indices 0, 3, 6 and 9,
				// and page 1 after 12, 15 and 18. That spreads clone creation over several frames.
				if (i % 3 == 0)
				{
					yield return 0;
				}
			}
			if (mFriendGrid != null)
			{
				mFriendGrid.Reposition();
			}
		}
	}

	/// <summary>
	/// Adds one approve row per frame for every pending request, then updates the red badge from
	/// the number of visible rows.
	/// </summary>
	private IEnumerator CoroutineApproveTabClick()
	{
		ClearAllItem();
		List<FriendInfo> approveInfoList = Singleton<FriendManager>.GetInstance().ApproveList;
		int i = 0;
		// The count is read once, before the loop. Requests added while the loop runs arrive
		// through OnFriendAdd instead.
		int maxCount = approveInfoList.Count;
		while (i < maxCount)
		{
			AddApproveItem(approveInfoList[i], true);
			yield return 0;
			i++;
		}
		if (mApproveGrid != null)
		{
			mApproveGrid.Reposition();
		}
		FlushRedIcon();
	}

	/// <summary>
	/// Same paging scheme as the friend tab, but over mLastChatList. It yields after every row and
	/// fills the recent page label.
	/// </summary>
	private IEnumerator CoroutineLastChatTabClick()
	{
		ClearAllItem();
		List<FriendInfo> friendInfoList = Singleton<FriendManager>.GetInstance().mLastChatList;
		if (friendInfoList != null)
		{
			if (mPageInfo == null)
			{
				mPageInfo = new PageInfo();
			}
			mPageInfo.Init(friendInfoList.Count, SHOW_FRIEND_NUMBER);
			int curPage = mPageInfo.GetPageIndex();
			int maxCount = (curPage + 1) * SHOW_FRIEND_NUMBER;
			if (mRecentUILabel != null)
			{
				mRecentUILabel.text = mPageInfo.GetPageText(string.Empty);
			}
			for (int i = curPage * SHOW_FRIEND_NUMBER; i < friendInfoList.Count && i < maxCount; i++)
			{
				AddLastChatItem(friendInfoList[i], true);
				yield return 0;
			}
			if (mLastChatGrid != null)
			{
				mLastChatGrid.Reposition();
			}
		}
	}

	/// <summary>
	/// Builds the invite reward rows only when the list is empty. They persist across tab switches
	/// until OnClose destroys them. Invite code and state labels are refreshed on every visit.
	/// </summary>
	private IEnumerator CoroutineInviteTabClick()
	{
		yield return 0;
		if (mUIInviteItemList.Count <= 0)
		{
			List<invite_reward> rewardList = Singleton<InviteManager>.GetInstance().GetGiftList();
			if (mUIInviteItemList != null && null != mInviteGrid && rewardList != null)
			{
				int i = 0;
				int maxCount = rewardList.Count;
				while (i < maxCount)
				{
					invite_reward info = rewardList[i];
					// Each reward entry gets its own clone of the invite template. A null entry
					// still leaves its clone in the grid, inactive and untracked.
					mCacheObj = NGUITools.AddChild(mInviteGrid.gameObject, mInvitePrefab);
					if (mCacheObj != null && info != null)
					{
						mCacheObj.SetActive(true);
						InviteItem item = new InviteItem();
						item.InitItem(mCacheObj);
						item.SetValue(info);
						mUIInviteItemList.Add(item);
						if (mInviteGrid != null)
						{
							mInviteGrid.Reposition();
						}
					}
					yield return 0;
					i++;
				}
				if (mInviteGrid != null)
				{
					mInviteGrid.Reposition();
				}
			}
		}
		RefreshInviteInfo();
	}

	/// <summary>
	/// Mirror of the invite tab for FB rewards. It keeps its own row list and grid, and finishes by
	/// showing the current FB invite count.
	/// </summary>
	private IEnumerator CoroutineFBInviteTabClick()
	{
		yield return 0;
		if (mFBInviteItemList.Count <= 0)
		{
			List<facebook_reward> rewardList = FBInviteManager.GetInstance().GetRewardList();
			if (mFBInviteItemList != null && null != mFBInviteGrid && rewardList != null)
			{
				int i = 0;
				int maxCount = rewardList.Count;
				while (i < maxCount)
				{
					facebook_reward info = rewardList[i];
					mFBCacheObj = NGUITools.AddChild(mFBInviteGrid.gameObject, mFBInvitePrefab);
					if (mFBCacheObj != null && info != null)
					{
						mFBCacheObj.SetActive(true);
						InviteItem item = new InviteItem();
						item.InitItem(mFBCacheObj);
						item.SetValue(info);
						mFBInviteItemList.Add(item);
						if (mFBInviteGrid != null)
						{
							mFBInviteGrid.Reposition();
						}
					}
					yield return 0;
					i++;
				}
				if (mFBInviteGrid != null)
				{
					mFBInviteGrid.Reposition();
				}
			}
		}
		if (mFBInviteNum != null)
		{
			mFBInviteNum.text = FBInviteManager.GetInstance().CurInviteNum.ToString();
		}
	}

	/// <summary>
	/// Fills the blacklist one row per frame. The blacklist has no paging.
	/// </summary>
	private IEnumerator CoroutineBlacklistTabClick()
	{
		ClearAllItem();
		List<FriendInfo> blacklist = Singleton<FriendManager>.GetInstance().mBlackList;
		int i = 0;
		int maxCount = blacklist.Count;
		while (i < maxCount)
		{
			AddBlacklistItem(blacklist[i], true);
			yield return 0;
			i++;
		}
		if (mBlacklistGrid != null)
		{
			mBlacklistGrid.Reposition();
		}
	}

	/// <summary>
	/// Paging restarts at the first page whenever the friend tab is chosen.
	/// </summary>
	private void OnFriendTabClick()
	{
		if (mPageInfo != null)
		{
			mPageInfo.ResetPageIndex();
		}
		StartCoroutine(CoroutineFriendTabClick());
		// First-use guide: when the flag check passes, the friend guide window is shown and the
		// flag is recorded through setGuideUse.
		if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.FriendPanel))
		{
			MsgDebug.setGuide_Use(GuideType.FriendPanel);
			Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xianyou);
			Singleton<UIUseFlag>.GetInstance().setGuideUse(32);
		}
	}

	private void OnApproveTabClick()
	{
		StartCoroutine(CoroutineApproveTabClick());
	}

	private void OnLastChatTabClick()
	{
		if (mPageInfo != null)
		{
			mPageInfo.ResetPageIndex();
		}
		StartCoroutine(CoroutineLastChatTabClick());
	}

	private void OnInviteTabClick()
	{
		StartCoroutine(CoroutineInviteTabClick());
		if (Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.FriendInvite))
		{
			MsgDebug.setGuide_Use(GuideType.FriendInvite);
			Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(StoryGuideKey.xianyou_yaoqing);
			Singleton<UIUseFlag>.GetInstance().setGuideUse(33);
		}
	}

	private void OnFBInviteTabClick()
	{
		StartCoroutine(CoroutineFBInviteTabClick());
	}

	private void OnBlacklistTabClick()
	{
		StartCoroutine(CoroutineBlacklistTabClick());
	}

	private void OnCloseClick()
	{
		GameUIManager.instance.ShowWindow("PFR_Frinends", false);
	}

	private void OnFindClick()
	{
		// The input must parse as an unsigned 64-bit ID. Empty text, letters or a negative sign
		// all fail TryParse and show the format error instead of sending a search.
		ulong result = 0uL;
		if (mFindInputLabel != null && ulong.TryParse(mFindInputLabel.text, out result))
		{
			MsgFriend.FindFriend(result);
		}
		else
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("FRIEND_FIND_FORMAT_ERROR");
		}
	}

	/// <summary>
	/// Restarts the friend page rebuild by name, so a quick second page click cancels a rebuild
	/// still in progress from an earlier page click.
	/// </summary>
	private void OnFriendChanged()
	{
		StopCoroutine("CoroutineFriendTabClick");
		StartCoroutine("CoroutineFriendTabClick");
	}

	private void OnFriendPrePageClicked()
	{
		// PageUpCheck returning true means the pager is already on the first page, so a notice is
		// shown and the index is left alone.
		if (mPageInfo.PageUpCheck())
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
			return;
		}
		mPageInfo.PageUp();
		if (mFriendListObj != null)
		{
			// Springs the scroll view back to its cached start so the new page is seen from the
			// top.
			SpringExPanel.Begin(mFriendListObj, mFriendListPos, 13f);
		}
		OnFriendChanged();
	}

	private void OnFriendNextPageClicked()
	{
		// PageDownCheck returning true means the pager is already on the last page.
		if (mPageInfo.PageDownCheck())
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
			return;
		}
		mPageInfo.PageDown();
		if (mFriendListObj != null)
		{
			SpringExPanel.Begin(mFriendListObj, mFriendListPos, 13f);
		}
		OnFriendChanged();
	}

	/// <summary>
	/// Same restart-by-name as OnFriendChanged, applied to the recent-chat rebuild.
	/// </summary>
	private void OnRecentChanged()
	{
		StopCoroutine("CoroutineLastChatTabClick");
		StartCoroutine("CoroutineLastChatTabClick");
	}

	private void OnRecentPrePageClicked()
	{
		// The recent list shares mPageInfo with the friend list, so its bounds are whatever the
		// last Init call set.
		if (mPageInfo.PageUpCheck())
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
			return;
		}
		mPageInfo.PageUp();
		if (mRecentListObj != null)
		{
			SpringExPanel.Begin(mRecentListObj, mRecentListPos, 13f);
		}
		OnRecentChanged();
	}

	private void OnRecentNextPageClicked()
	{
		if (mPageInfo.PageDownCheck())
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
			return;
		}
		mPageInfo.PageDown();
		if (mRecentListObj != null)
		{
			SpringExPanel.Begin(mRecentListObj, mRecentListPos, 13f);
		}
		OnRecentChanged();
	}

	/// <summary>
	/// Hides every pooled row in the four row lists without destroying anything. The next Add*Item
	/// calls reuse the hidden rows before cloning new ones.
	/// </summary>
	private void ClearAllItem()
	{
		if (mUIFriendItemList != null)
		{
			for (int i = 0; i < mUIFriendItemList.Count; i++)
			{
				UIFriendItem friendItem = mUIFriendItemList[i];
				if (friendItem != null)
				{
					friendItem.ClearItem();
				}
			}
		}
		if (mUIApproveItemList != null)
		{
			for (int j = 0; j < mUIApproveItemList.Count; j++)
			{
				UIApproveItem approveItem = mUIApproveItemList[j];
				if (approveItem != null)
				{
					approveItem.ClearItem();
				}
			}
		}
		if (mUILastChatItemList != null)
		{
			for (int k = 0; k < mUILastChatItemList.Count; k++)
			{
				UIFriendItem lastChatItem = mUILastChatItemList[k];
				if (lastChatItem != null)
				{
					lastChatItem.ClearItem();
				}
			}
		}
		// An early return here is safe because the blacklist is the last list to clear.
		if (mUIBlacklistItemList == null)
		{
			return;
		}
		for (int l = 0; l < mUIBlacklistItemList.Count; l++)
		{
			UIFriendItem blacklistItem = mUIBlacklistItemList[l];
			if (blacklistItem != null)
			{
				blacklistItem.ClearItem();
			}
		}
	}

	/// <summary>
	/// The approve tab badge shows how many request rows are visible. Example: 3 active rows set
	/// the label to "3" and show the sprite. With 0 active rows the label is cleared and the sprite
	/// is hidden.
	/// </summary>
	private void FlushRedIcon()
	{
		if (mUIApproveItemList == null)
		{
			return;
		}
		int activeCount = 0;
		for (int i = 0; i < mUIApproveItemList.Count; i++)
		{
			UIApproveItem approveItem = mUIApproveItemList[i];
			if (approveItem != null && approveItem.parentObj != null && approveItem.parentObj.activeSelf)
			{
				activeCount++;
			}
		}
		if (activeCount > 0)
		{
			if (mApproveUILabel != null)
			{
				mApproveUILabel.text = activeCount.ToString();
			}
			if (mApproveUISprite != null)
			{
				mApproveUISprite.gameObject.SetActive(true);
			}
		}
		else
		{
			if (mApproveUILabel != null)
			{
				mApproveUILabel.text = string.Empty;
			}
			if (mApproveUISprite != null)
			{
				mApproveUISprite.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Writes "current/limit" to four count labels. Example: 12 friends with a VIP limit of 50
	/// shows "12/50". The limit comes from VipManager, so OnFriendUpperLimitChange only needs to
	/// call this again.
	/// </summary>
	private void RefreshFriendNumber()
	{
		if (mFriendNumLabel != null)
		{
			mFriendNumLabel.text = string.Format("{0}/{1}", Singleton<FriendManager>.GetInstance().GetFriendNum(), Singleton<VipManager>.GetInstance().GetFriendUpperLimitValue());
		}
		if (mFriendNumLabelOne != null)
		{
			mFriendNumLabelOne.text = string.Format("{0}/{1}", Singleton<FriendManager>.GetInstance().GetFriendNum(), Singleton<VipManager>.GetInstance().GetFriendUpperLimitValue());
		}
		if (mFriendNumLabelTwo != null)
		{
			mFriendNumLabelTwo.text = string.Format("{0}/{1}", Singleton<FriendManager>.GetInstance().GetFriendNum(), Singleton<VipManager>.GetInstance().GetFriendUpperLimitValue());
		}
		if (mFriendNumLabelThree != null)
		{
			mFriendNumLabelThree.text = string.Format("{0}/{1}", Singleton<FriendManager>.GetInstance().GetFriendNum(), Singleton<VipManager>.GetInstance().GetFriendUpperLimitValue());
		}
	}

	/// <summary>
	/// Pool reuse: the first hidden row takes the new info. Otherwise a new clone is made and
	/// appended, so the list only grows. When the grid or info is null, nothing is added.
	/// </summary>
	private void AddApproveItem(FriendInfo info, bool isReposition = true)
	{
		if (!(mApproveGrid == null) && info != null && mUIApproveItemList != null)
		{
			bool found = false;
			UIApproveItem approveItem = null;
			for (int i = 0; i < mUIApproveItemList.Count; i++)
			{
				approveItem = mUIApproveItemList[i];
				if (approveItem != null && approveItem.parentObj != null && !approveItem.parentObj.activeSelf)
				{
					found = true;
					approveItem.SetValue(info);
					if (isReposition)
					{
						mApproveGrid.Reposition();
					}
					break;
				}
			}
			if (!found && mApprovePrefab != null)
			{
				mCacheObj = NGUITools.AddChild(mApproveGrid.gameObject, mApprovePrefab);
				if (mCacheObj != null)
				{
					approveItem = new UIApproveItem();
					approveItem.InitItem(mCacheObj);
					approveItem.SetValue(info);
					mUIApproveItemList.Add(approveItem);
					if (isReposition)
					{
						mApproveGrid.Reposition();
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides the first visible request row whose ID matches under FriendManager.IsShortIdEqual.
	/// Hidden rows are skipped, so a row that was already cleared cannot match twice.
	/// </summary>
	private void DeleteApproveItem(ulong fullId)
	{
		if (mUIApproveItemList == null)
		{
			return;
		}
		UIApproveItem approveItem = null;
		for (int i = 0; i < mUIApproveItemList.Count; i++)
		{
			approveItem = mUIApproveItemList[i];
			if (approveItem != null && approveItem.parentObj != null && approveItem.parentObj.activeSelf && FriendManager.IsShortIdEqual(approveItem.fullId, fullId))
			{
				approveItem.ClearItem();
				if (mApproveGrid != null)
				{
					mApproveGrid.Reposition();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same reuse-or-clone pool as AddApproveItem. SetValue uses its default, so energy buttons are
	/// shown on friend rows.
	/// </summary>
	private void AddFriendItem(FriendInfo info, bool isReposition = true)
	{
		if (!(mFriendGrid == null) && info != null && mUIFriendItemList != null)
		{
			bool found = false;
			UIFriendItem friendItem = null;
			for (int i = 0; i < mUIFriendItemList.Count; i++)
			{
				friendItem = mUIFriendItemList[i];
				if (friendItem != null && friendItem.parentObj != null && !friendItem.parentObj.activeSelf)
				{
					found = true;
					friendItem.SetValue(info);
					if (isReposition)
					{
						mFriendGrid.Reposition();
					}
					break;
				}
			}
			if (!found && mFriendPrefab != null)
			{
				mCacheObj = NGUITools.AddChild(mFriendGrid.gameObject, mFriendPrefab);
				if (mCacheObj != null)
				{
					friendItem = new UIFriendItem();
					friendItem.InitItem(mCacheObj);
					friendItem.SetValue(info);
					mUIFriendItemList.Add(friendItem);
					if (isReposition)
					{
						mFriendGrid.Reposition();
					}
				}
			}
		}
	}

	/// <summary>
	/// Matching needs the row to hold info, be visible and pass IsShortIdEqual. Only the first
	/// match is hidden.
	/// </summary>
	private void DeleteFriendItem(ulong fullId)
	{
		if (mUIFriendItemList == null)
		{
			return;
		}
		UIFriendItem friendItem = null;
		for (int i = 0; i < mUIFriendItemList.Count; i++)
		{
			friendItem = mUIFriendItemList[i];
			if (friendItem != null && friendItem.GetInfo() != null && friendItem.parentObj != null && friendItem.parentObj.activeSelf && FriendManager.IsShortIdEqual(friendItem.GetInfo().fullID, fullId))
			{
				friendItem.ClearItem();
				if (mFriendGrid != null)
				{
					mFriendGrid.Reposition();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same pooling as the other lists. Blacklist rows use the friend row class with the default
	/// friend flags.
	/// </summary>
	private void AddBlacklistItem(FriendInfo info, bool isReposition = true)
	{
		if (!(mBlacklistGrid == null) && info != null && mUIBlacklistItemList != null)
		{
			bool found = false;
			UIFriendItem friendItem = null;
			for (int i = 0; i < mUIBlacklistItemList.Count; i++)
			{
				friendItem = mUIBlacklistItemList[i];
				if (friendItem != null && friendItem.parentObj != null && !friendItem.parentObj.activeSelf)
				{
					found = true;
					friendItem.SetValue(info);
					if (isReposition)
					{
						mBlacklistGrid.Reposition();
					}
					break;
				}
			}
			if (!found && mBlacklistPrefab != null)
			{
				mCacheObj = NGUITools.AddChild(mBlacklistGrid.gameObject, mBlacklistPrefab);
				if (mCacheObj != null)
				{
					friendItem = new UIFriendItem();
					friendItem.InitItem(mCacheObj);
					friendItem.SetValue(info);
					mUIBlacklistItemList.Add(friendItem);
					if (isReposition)
					{
						mBlacklistGrid.Reposition();
					}
				}
			}
		}
	}

	/// <summary>
	/// Blacklist rows are matched with FriendManager.IsUniqueIdEqual, whereas friend and request
	/// rows use IsShortIdEqual.
	/// </summary>
	private void DeleteBlacklistItem(ulong fullId)
	{
		if (mUIBlacklistItemList == null)
		{
			return;
		}
		UIFriendItem friendItem = null;
		for (int i = 0; i < mUIBlacklistItemList.Count; i++)
		{
			friendItem = mUIBlacklistItemList[i];
			if (friendItem != null && friendItem.GetInfo() != null && friendItem.parentObj != null && friendItem.parentObj.activeSelf && FriendManager.IsUniqueIdEqual(friendItem.GetInfo().fullID, fullId))
			{
				friendItem.ClearItem();
				if (mBlacklistGrid != null)
				{
					mBlacklistGrid.Reposition();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Recent-chat rows are capped at 20 clones. A hidden row is reused when one exists. Below 20
	/// rows a new one is cloned. At 20 rows, all visible, the first rows are rewritten in order
	/// from mLastChatList. Rows are set with isFriendItem false, so they never change their energy
	/// button.
	/// </summary>
	private void AddLastChatItem(FriendInfo info, bool isReposition = true)
	{
		if (!(mLastChatGrid == null) && info != null && mUILastChatItemList != null)
		{
			bool found = false;
			UIFriendItem friendItem = null;
			int count = mUILastChatItemList.Count;
			for (int i = 0; i < count; i++)
			{
				friendItem = mUILastChatItemList[i];
				if (friendItem != null && friendItem.parentObj != null && !friendItem.parentObj.activeSelf)
				{
					found = true;
					break;
				}
			}
			// friendItem still holds the row found by the scan, because the loop breaks on the
			// first hidden row.
			if (found)
			{
				if (friendItem == null)
				{
					return;
				}
				friendItem.SetValue(info, false);
				if (isReposition)
				{
					mLastChatGrid.Reposition();
				}
			}
			else if (count < 20)
			{
				if (mLastChatPrefab != null)
				{
					mCacheObj = NGUITools.AddChild(mLastChatGrid.gameObject, mLastChatPrefab);
					if (mCacheObj != null)
					{
						friendItem = new UIFriendItem();
						// The second argument is passed as true only for recent-chat rows.
						friendItem.InitItem(mCacheObj, true);
						friendItem.SetValue(info, false);
						mUILastChatItemList.Add(friendItem);
						if (isReposition)
						{
							mLastChatGrid.Reposition();
						}
					}
				}
			}
			else
			{
				List<FriendInfo> lastChatList = Singleton<FriendManager>.GetInstance().mLastChatList;
				int chatCount = lastChatList.Count;
				// The rewrite only happens when the source list fits in the pool. Example: 18
				// chats over 20 rows rewrites rows 0 to 17 and leaves rows 18 and 19 as they were.
				if (lastChatList != null && chatCount <= count)
				{
					for (int j = 0; j < chatCount; j++)
					{
						friendItem = mUILastChatItemList[j];
						if (friendItem != null)
						{
							friendItem.SetValue(lastChatList[j], false);
						}
					}
					if (mLastChatGrid != null)
					{
						mLastChatGrid.Reposition();
					}
				}
			}
		}
	}

	/// <summary>
	/// Event parameter 0 is the list type and parameter 1 is the FriendInfo. Unknown types,
	/// including the Unknow default, are ignored.
	/// </summary>
	private void OnFriendAdd(ClientEvent eve)
	{
		if (eve == null)
		{
			return;
		}
		FriendListType listType = FriendListType.Unknow;
		eve.GetParameter(ref listType, 0);
		FriendInfo info = eve.GetParameter<FriendInfo>(1);
		if (listType == FriendListType.Friend)
		{
			AddFriendItem(info);
			// After a friend is added, rows are re-mapped from the sorted list so the new entry
			// lands in sorted position, and the count labels are updated.
			RefreshFriendListInfo();
			RefreshFriendNumber();
		}
		else if (listType == FriendListType.Approve)
		{
			AddApproveItem(info);
			FlushRedIcon();
		}
		else if (listType == FriendListType.Blacklist)
		{
			AddBlacklistItem(info);
		}
	}

	private void OnLastChatAdd(ClientEvent eve)
	{
		if (eve == null)
		{
			return;
		}
		FriendInfo info = eve.GetParameter<FriendInfo>(0);
		if (info != null)
		{
			AddLastChatItem(info);
		}
	}

	/// <summary>
	/// Parameter 0 is the list type and parameter 1 is the 64-bit ID to hide. Friend deletes also
	/// update the count labels, and request deletes update the badge.
	/// </summary>
	private void OnFriendDelete(ClientEvent eve)
	{
		if (eve == null)
		{
			return;
		}
		FriendListType listType = FriendListType.Unknow;
		eve.GetParameter(ref listType, 0);
		ulong fullId = 0uL;
		eve.GetParameterUInt64(ref fullId, 1);
		if (listType == FriendListType.Friend)
		{
			DeleteFriendItem(fullId);
			RefreshFriendNumber();
		}
		else if (listType == FriendListType.Approve)
		{
			DeleteApproveItem(fullId);
			FlushRedIcon();
		}
		else if (listType == FriendListType.Blacklist)
		{
			DeleteBlacklistItem(fullId);
		}
	}

	private void OnFindFriend(ClientEvent eve)
	{
		// A search answer that arrives while the panel object is inactive is dropped.
		if (eve == null || !base.gameObject.activeSelf)
		{
			return;
		}
		FriendInfo info = eve.GetParameter<FriendInfo>(0);
		if (mFindFriendItem != null)
		{
			ObjectCommon.SetObjActive(mFindFriendItem.parentObj, true);
			// Shown in search mode (false), so the row offers an apply button instead of agree and
			// refuse.
			mFindFriendItem.SetValue(info, false);
			if (mApproveGrid != null)
			{
				mApproveGrid.Reposition();
			}
		}
	}

	private void OnFriendOnlineStateChange(ClientEvent eve)
	{
		RefreshFriendListInfo();
	}

	/// <summary>
	/// Parameter 0 is the friend's ID. Only the first matching row re-evaluates its get/give energy
	/// button, and the rest of that row is left unchanged.
	/// </summary>
	private void OnFriendEnergyStateChange(ClientEvent eve)
	{
		if (eve != null && mUIFriendItemList != null)
		{
			ulong fullId = 0uL;
			eve.GetParameter(ref fullId, 0);
			for (int i = 0; i < mUIFriendItemList.Count; i++)
			{
				UIFriendItem friendItem = mUIFriendItemList[i];
				if (friendItem != null && friendItem.GetInfo() != null && FriendManager.IsShortIdEqual(friendItem.GetInfo().fullID, fullId))
				{
					friendItem.SetEnergyLabel();
					break;
				}
			}
		}
	}

	private void OnFriendUpperLimitChange(ClientEvent eve)
	{
		RefreshFriendNumber();
	}

	/// <summary>
	/// Copies the sorted list onto the pooled rows by index and hides any spare rows. Example: 5
	/// infos over 7 rows sets rows 0 to 4 and hides rows 5 and 6. If there are more infos than
	/// rows, it logs and changes nothing.
	/// </summary>
	private void RefreshFriendListInfo()
	{
		List<FriendInfo> sortFriendList = Singleton<FriendManager>.GetInstance().GetSortFriendList();
		int infoCount = sortFriendList.Count;
		int itemCount = mUIFriendItemList.Count;
		if (infoCount > itemCount)
		{
			ClientCommon.Log("itemCount > infoCount");
			return;
		}
		FriendInfo friendInfo = null;
		UIFriendItem friendItem = null;
		for (int i = 0; i < infoCount; i++)
		{
			friendInfo = sortFriendList[i];
			friendItem = mUIFriendItemList[i];
			if (friendInfo != null && friendItem != null)
			{
				friendItem.SetValue(friendInfo);
			}
		}
		for (int j = infoCount; j < itemCount; j++)
		{
			friendItem = mUIFriendItemList[j];
			if (friendItem != null)
			{
				friendItem.ClearItem();
			}
		}
		if (mFriendGrid != null)
		{
			mFriendGrid.Reposition();
		}
	}

	/// <summary>
	/// Fills "used/limit" for energy received and energy given, with both limits taken from
	/// VipManager at the user's VIP level. Example: 2 receipts used of 10 shows "2/10". With no
	/// user entity, nothing is updated.
	/// </summary>
	private void SetData(ClientEvent eve)
	{
		UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
		if (!(userEntity == null))
		{
			int vipLevelValue = userEntity.GetVipLevelValue();
			if (mGetEnergyLabel != null)
			{
				mGetEnergyLabel.text = string.Format("{0}/{1}", userEntity.GetFriendGetEnergyTimes(), Singleton<VipManager>.GetInstance().GetGetEnergyByLvl(vipLevelValue));
			}
			if (mVipGetCount != null)
			{
				mVipGetCount.text = Singleton<VipManager>.GetInstance().GetEnergyDesc(vipLevelValue);
			}
			if (mGiveEnergyLabel != null)
			{
				mGiveEnergyLabel.text = string.Format("{0}/{1}", userEntity.GetGiveEnergy2FriendNum(), Singleton<VipManager>.GetInstance().GetGiveEnergyByLvl(vipLevelValue));
			}
			if (mVipGiveCount != null)
			{
				mVipGiveCount.text = Singleton<VipManager>.GetInstance().GiveEnergyDesc(vipLevelValue);
			}
		}
	}

	/// <summary>
	/// An expired or empty code enables the generate button and blanks the code and expiry labels.
	/// A live code disables the button and shows the code and its expiry text. Every reward row
	/// then re-checks its reached state.
	/// </summary>
	private void RefreshInviteInfo()
	{
		if (Singleton<InviteManager>.GetInstance().IsCodeExpire() || string.IsNullOrEmpty(Singleton<InviteManager>.GetInstance().InviteCode))
		{
			if (mGenCodeBtn != null)
			{
				mGenCodeBtn.disable = false;
			}
			if (mMyCodeLbl != null)
			{
				mMyCodeLbl.text = string.Empty;
			}
			if (mExpireLbl != null)
			{
				mExpireLbl.text = string.Empty;
			}
		}
		else
		{
			if (null != mGenCodeBtn)
			{
				mGenCodeBtn.disable = true;
			}
			if (null != mMyCodeLbl)
			{
				mMyCodeLbl.text = Singleton<InviteManager>.GetInstance().InviteCode;
			}
			if (mExpireLbl != null)
			{
				mExpireLbl.text = Singleton<InviteManager>.GetInstance().ExpireTime;
			}
		}
		if (mUIInviteItemList != null)
		{
			for (int i = 0; i < mUIInviteItemList.Count; i++)
			{
				InviteItem inviteItem = mUIInviteItemList[i];
				if (inviteItem != null)
				{
					inviteItem.SetInviteState();
				}
			}
		}
	}

	private void OnInviteInfoOk(ClientEvent eve)
	{
		RefreshInviteInfo();
	}

	private void OnInviteRuleClick()
	{
		// The rule list is cleared and refilled with five static strings in order. mRuleFlush is
		// set before the rule window opens.
		if (Singleton<RuleManager>.GetInstance().mRuleList != null)
		{
			Singleton<RuleManager>.GetInstance().mRuleList.Clear();
		}
		Singleton<RuleManager>.GetInstance().mRuleFlush = true;
		Singleton<RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("Rules_YaoQing"));
		Singleton<RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("YaoQing_one"));
		Singleton<RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("YaoQing_two"));
		Singleton<RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("YaoQing_three"));
		Singleton<RuleManager>.GetInstance().mRuleList.Add(T3StringManager.StringManagerParser.instance().GetStaticStringVal("YaoQing_four"));
		GameUIManager.instance.ShowWindow("PIR_InviteRule", true);
	}

	private void OnClickGetGift()
	{
		// An empty code field shows a prompt. Otherwise the text is sent as typed to
		// RequestInvitedGift.
		if (null == mInputCodeLbl || mInputCodeLbl.text == string.Empty)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("INVITE_ENTER_CODE");
		}
		else
		{
			Singleton<InviteManager>.GetInstance().RequestInvitedGift(mInputCodeLbl.text);
		}
	}

	private void OnClickGenCode()
	{
		Singleton<InviteManager>.GetInstance().RequestGenCode();
	}

	private void OnClickShare()
	{
		Singleton<ShareManager>.GetInstance().ShareText(string.Empty);
	}

	private void OnClickFBLogin()
	{
		// Creates an Android Java object by class name and calls its StartIntent method. The
		// invite, post and like buttons below all route here too.
		AndroidJavaObject unityUtil = new AndroidJavaObject("com.ixlelia.t3.tools.UnityUtil");
		if (unityUtil != null)
		{
			unityUtil.Call("StartIntent");
		}
	}

	/// <summary>
	/// Walks rows and server give-states in step, up to the shorter of the two lists, and marks a
	/// row as given when its grade is found and the give status at that index is the string "1".
	/// Rows are never set back to not given here. The count label is refreshed afterwards.
	/// </summary>
	private void OnUpdateFBUI(ClientEvent eve)
	{
		if (eve == null || mFBInviteItemList == null)
		{
			return;
		}
		List<GiveItem> giveItemList = FBInviteManager.GetInstance().GetGiveItemList();
		if (giveItemList == null)
		{
			return;
		}
		for (int i = 0; i < giveItemList.Count && i < mFBInviteItemList.Count; i++)
		{
			if (mFBInviteItemList[i].GetFBRewardInfo() != null)
			{
				int gradeIndex = FBInviteManager.GetInstance().IsGradeEqual(mFBInviteItemList[i].GetFBRewardInfo());
				if (gradeIndex != -1 && gradeIndex < giveItemList.Count && giveItemList[i].status == "1")
				{
					mFBInviteItemList[i].SetGiveState(true);
				}
			}
		}
		if (mFBInviteNum != null)
		{
			mFBInviteNum.text = FBInviteManager.GetInstance().CurInviteNum.ToString();
		}
	}

	private void OnUpdateFBLogin(ClientEvent eve)
	{
		// Acts only on events with exactly one parameter. State 0 shows the login text, 1 shows
		// the logout text, and any other value leaves the button text as it is.
		if (eve != null && eve.GetParametersCout() == 1)
		{
			int loginState = 0;
			eve.GetParameterInt32(ref loginState, 0);
			if (mFBLogin != null)
			{
				if (loginState == 0)
				{
					mFBLogin.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("LoginFacebook");
				}
				else if (loginState == 1)
				{
					mFBLogin.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("LogoutFacebook");
				}
			}
		}
	}

	private void OnDoInvite()
	{
		OnClickFBLogin();
	}

	private void OnDoPostWall()
	{
		OnClickFBLogin();
	}

	private void OnDoLike()
	{
		OnClickFBLogin();
	}

	/// <summary>
	/// One row in the approve grid. It works either as an incoming request with agree and refuse
	/// buttons, or as a search result with a single apply button. fullId caches the shown player's
	/// ID for the button handlers.
	/// </summary>
	public class UIApproveItem
	{
		public GameObject parentObj;

		public ExUIRichLabel nameLabel;

		public UILabel levelLabel;

		public UILabel roleLabel;

		public UILabel pvpLabel;

		public UILabel battleLabel;

		public ExUICheckbox uiCheckBox;

		public ulong fullId;

		private UIIconBase mHeadIcon;

		public ExUIButton acceptButton;

		public ExUIButton refuseButton;

		private FriendInfo mFriendInfo;

		public bool mIsApproveItem = true;

		public UIApproveItem()
		{
		}

		/// <summary>
		/// Binds child widgets by relative path. The head icon component is added onto the it1/ss3
		/// node and given that node's sliced sprite to draw into.
		/// </summary>
		public void InitItem(GameObject parent)
		{
			parentObj = parent;
			nameLabel = ObjectCommon.GetChildRichLabel(parent, "l1");
			levelLabel = ObjectCommon.GetChildUILabel(parent, "l3");
			roleLabel = ObjectCommon.GetChildUILabel(parent, "l4");
			pvpLabel = ObjectCommon.GetChildUILabel(parent, "l5");
			battleLabel = ObjectCommon.GetChildUILabel(parent, "l6");
			uiCheckBox = ObjectCommon.GetChildComponent<ExUICheckbox>(parent, "fuxuankuang");
			mHeadIcon = ObjectCommon.AddChildComponent<UIIconBase>(parent, "it1/ss3");
			if (mHeadIcon != null)
			{
				mHeadIcon.spirteIcon = ObjectCommon.GetChildUISlicedSprite(parent, "it1/ss3");
			}
			acceptButton = ObjectCommon.GetChildExUIButton(parent, "b_accept");
			refuseButton = ObjectCommon.GetChildExUIButton(parent, "b_refuse");
			ExUIButton headButton = ObjectCommon.GetChildExUIButton(parent, "it1/b1");
			if (headButton != null)
			{
				headButton.OnButtonClick = OnItemClick;
			}
		}

		private void OnApproveAddFriendClick()
		{
			MsgFriend.ApproveAddFriend(fullId);
		}

		private void OnRefuseAddFriendClick()
		{
			MsgFriend.RefuseAddFriend(fullId);
		}

		private void OnFindApplyForFriend()
		{
			// Apply is sent only when the player is neither a current friend nor the local user.
			// The row is hidden and the shared approve grid repositioned either way.
			if (!Singleton<FriendManager>.GetInstance().IsFriend(fullId) && !Singleton<FriendManager>.GetInstance().IsMySelf(fullId))
			{
				MsgFriend.ApplyForFriend(fullId);
			}
			ObjectCommon.SetObjActive(parentObj, false);
			UIFriendPanel.mApproveGrid.Reposition();
		}

		/// <summary>
		/// Joins the checkbox to a radio group rooted at rootObj. Nothing changes if the root or
		/// the checkbox is missing.
		/// </summary>
		public void SetCheckBoxRoot(GameObject rootObj, ExUICheckbox.CheckboxType type, bool isChecked)
		{
			if (rootObj != null && uiCheckBox != null)
			{
				uiCheckBox.radioButtonRoot = rootObj.transform;
				uiCheckBox.type = type;
				uiCheckBox.isChecked = isChecked;
			}
		}

		/// <summary>
		/// isApproveItem picks the mode and rebinds the accept button each call, so a reused row
		/// never keeps the other mode's handler. A null info returns before anything changes,
		/// leaving the row as it was.
		/// </summary>
		public void SetValue(FriendInfo info, bool isApproveItem = true)
		{
			if (info == null)
			{
				return;
			}
			mFriendInfo = info;
			mIsApproveItem = isApproveItem;
			if (mIsApproveItem)
			{
				if (acceptButton != null)
				{
					acceptButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("agree");
					acceptButton.OnButtonClick = OnApproveAddFriendClick;
				}
				if (refuseButton != null)
				{
					refuseButton.gameObject.SetActive(true);
					refuseButton.OnButtonClick = OnRefuseAddFriendClick;
				}
			}
			else
			{
				if (acceptButton != null)
				{
					acceptButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Friend_Apply");
					acceptButton.OnButtonClick = OnFindApplyForFriend;
				}
				if (refuseButton != null)
				{
					refuseButton.gameObject.SetActive(false);
				}
			}
			// Name text is "name(ID:roleID)" with no space, while friend rows insert one. Example:
			// name "Ann" and role ID 7 gives "Ann(ID:7)".
			UIFriendPanel.mStrBuilder.Length = 0;
			UIFriendPanel.mStrBuilder.AppendFormat("{0}(ID:{1})", info.name, info.roleID);
			if (nameLabel != null)
			{
				nameLabel.text = UIFriendPanel.mStrBuilder.ToString();
			}
			if (levelLabel != null)
			{
				levelLabel.text = info.level.ToString();
			}
			if (roleLabel != null)
			{
				// The role value is turned into a string and used as a key into the static string
				// table.
				roleLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(info.role.ToString());
			}
			if (pvpLabel != null)
			{
				pvpLabel.text = info.pvpScore.ToString();
			}
			if (battleLabel != null)
			{
				battleLabel.text = info.battleScore.ToString();
			}
			fullId = info.fullID;
			if (parentObj != null)
			{
				parentObj.SetActive(true);
			}
			if (uiCheckBox != null)
			{
				// The checkbox is ticked whenever a row is filled and unticked in ClearItem.
				uiCheckBox.isChecked = true;
			}
			if (mHeadIcon != null)
			{
				string spriteName = string.Empty;
				string path = string.Empty;
				Singleton<PlayerHeadIconConf>.GetInstance().GetIcon(info.role, info.sex, out spriteName, out path);
				mHeadIcon.FlushItemIcon(spriteName, path, false);
			}
			SetOnlineState(info.isOnline);
		}

		/// <summary>
		/// Resets fullId to 0 and hides the row, which marks it free for reuse in the Add* pools.
		/// </summary>
		public void ClearItem()
		{
			fullId = 0uL;
			if (uiCheckBox != null)
			{
				uiCheckBox.isChecked = false;
			}
			if (parentObj != null)
			{
				parentObj.SetActive(false);
			}
		}

		/// <summary>
		/// Online rows draw white text. Offline rows use one grey on every label and switch the
		/// head icon to its disabled colour.
		/// </summary>
		public void SetOnlineState(bool isOnline)
		{
			if (isOnline)
			{
				if (nameLabel != null)
				{
					nameLabel.color = Color.white;
				}
				if (levelLabel != null)
				{
					levelLabel.color = Color.white;
				}
				if (roleLabel != null)
				{
					roleLabel.color = Color.white;
				}
				if (pvpLabel != null)
				{
					pvpLabel.color = Color.white;
				}
				if (battleLabel != null)
				{
					battleLabel.color = Color.white;
				}
			}
			else
			{
				Color color = new Color(0.5294118f, 0.5294118f, 0.5294118f);
				if (nameLabel != null)
				{
					nameLabel.color = color;
				}
				if (levelLabel != null)
				{
					levelLabel.color = color;
				}
				if (roleLabel != null)
				{
					roleLabel.color = color;
				}
				if (pvpLabel != null)
				{
					pvpLabel.color = color;
				}
				if (battleLabel != null)
				{
					battleLabel.color = color;
				}
			}
			if (mHeadIcon != null)
			{
				mHeadIcon.SetIconDisableCol(!isOnline);
			}
		}

		/// <summary>
		/// Records the player as the target in PlayerMenuManager, opens the function menu with
		/// [fullID, name], closes both chat panels if they are shown, and raises GEFreshChatTitle
		/// carrying the name.
		/// </summary>
		private void OnItemClick()
		{
			if (mFriendInfo != null)
			{
				Singleton<PlayerMenuManager>.GetInstance().PlayerId = mFriendInfo.fullID;
				Singleton<PlayerMenuManager>.GetInstance().PlayerName = mFriendInfo.name;
				List<string> list = new List<string>();
				list.Add(mFriendInfo.fullID.ToString());
				if (nameLabel != null)
				{
					list.Add(mFriendInfo.name);
				}
				GameUIManager.instance.ShowWindow("FM_FunctionMenu", true, list);
				if (GameUIManager.instance.IsPanelVisible("PC2_Chat"))
				{
					GameUIManager.instance.ShowWindow("PC2_Chat", false);
				}
				if (GameUIManager.instance.IsPanelVisible("PFC_Chat"))
				{
					GameUIManager.instance.ShowWindow("PFC_Chat", false);
				}
				if (mFriendInfo != null)
				{
					Singleton<PlayerMenuManager>.GetInstance().ChatTiTle = mFriendInfo.name;
				}
				ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFreshChatTitle);
				if (clientEvent != null)
				{
					clientEvent.SetID(GameEventID.GEFreshChatTitle);
					clientEvent.AddParameter(mFriendInfo.name);
				}
			}
		}
	}

	/// <summary>
	/// One row for the friend, recent-chat and blacklist grids. It keeps the FriendInfo it shows so
	/// that energy and online updates can re-read it later.
	/// </summary>
	public class UIFriendItem
	{
		public GameObject parentObj;

		public ExUIRichLabel nameLabel;

		public UILabel levelLabel;

		public UILabel roleLabel;

		public UILabel pvpLabel;

		public UILabel battleLabel;

		public ExUIRichLabel energyLabel;

		private UILabel mLevelTitleLabel;

		private UILabel mRoleTitleLable;

		private GameObject mEnergyBtnObj;

		private FriendInfo mInfo;

		private ExUIButton mEnergyBtn;

		private UIIconBase mHeadIcon;

		private bool mIsFriendItem = true;

		public UIFriendItem()
		{
		}

		/// <summary>
		/// Returns null once ClearItem has run, which the delete and energy handlers use to skip
		/// free rows.
		/// </summary>
		public FriendInfo GetInfo()
		{
			return mInfo;
		}

		/// <summary>
		/// Also binds the two fixed title labels, so they grey out with the row. Unlike
		/// UIApproveItem, the head icon is used without a null check here.
		/// </summary>
		public void InitItem(GameObject parent, bool hideEnergyBtn = false)
		{
			parentObj = parent;
			mLevelTitleLabel = ObjectCommon.GetChildUILabel(parent, "$l1");
			mRoleTitleLable = ObjectCommon.GetChildUILabel(parent, "$l2");
			nameLabel = ObjectCommon.GetChildRichLabel(parent, "l1");
			levelLabel = ObjectCommon.GetChildUILabel(parent, "l3");
			roleLabel = ObjectCommon.GetChildUILabel(parent, "l4");
			pvpLabel = ObjectCommon.GetChildUILabel(parent, "l5");
			battleLabel = ObjectCommon.GetChildUILabel(parent, "l6");
			ExUIButton headButton = ObjectCommon.GetChildExUIButton(parent, "it1/b1");
			if (headButton != null)
			{
				headButton.OnButtonClick = OnItemClick;
			}
			mEnergyBtnObj = ObjectCommon.GetChild(parent, "b_power");
			mEnergyBtn = ObjectCommon.GetChildExUIButton(parent, "b_power");
			energyLabel = ObjectCommon.GetChildRichLabel(parent, "b_power/$l1");
			mHeadIcon = ObjectCommon.AddChildComponent<UIIconBase>(parent, "it1/ss3");
			mHeadIcon.spirteIcon = ObjectCommon.GetChildUISlicedSprite(parent, "it1/ss3");
		}

		/// <summary>
		/// isFriendItem is stored and passed to SetEnergyLabel, so recent-chat rows (false) keep
		/// whatever energy button state they had.
		/// </summary>
		public void SetValue(FriendInfo info, bool isFriendItem = true)
		{
			if (info == null)
			{
				return;
			}
			mInfo = info;
			mIsFriendItem = isFriendItem;
			UIFriendPanel.mStrBuilder.Length = 0;
			// Friend rows format as "name (ID:roleID)", with a space before the bracket.
			UIFriendPanel.mStrBuilder.AppendFormat("{0} (ID:{1})", info.name, info.roleID);
			if (nameLabel != null)
			{
				nameLabel.text = UIFriendPanel.mStrBuilder.ToString();
			}
			if (levelLabel != null)
			{
				levelLabel.text = info.level.ToString();
			}
			if (roleLabel != null)
			{
				roleLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(info.role.ToString());
			}
			if (pvpLabel != null)
			{
				pvpLabel.text = info.pvpScore.ToString();
			}
			if (battleLabel != null)
			{
				battleLabel.text = info.battleScore.ToString();
			}
			if (parentObj != null)
			{
				parentObj.SetActive(true);
			}
			SetEnergyLabel(isFriendItem);
			if (mHeadIcon != null)
			{
				string spriteName = string.Empty;
				string path = string.Empty;
				Singleton<PlayerHeadIconConf>.GetInstance().GetIcon(info.role, info.sex, out spriteName, out path);
				mHeadIcon.FlushItemIcon(spriteName, path, false);
			}
			SetOnlineState(mInfo.isOnline);
		}

		/// <summary>
		/// Dropping mInfo makes GetInfo return null, so delete and energy lookups skip this row
		/// until it is filled again.
		/// </summary>
		public void ClearItem()
		{
			mInfo = null;
			if (parentObj != null)
			{
				parentObj.SetActive(false);
			}
		}

		/// <summary>
		/// Three states. If the friend has energy waiting (friendGiveEnergyTimes &gt; 0), the
		/// button collects it. Else, if nothing has been given to them yet (giveEnergyToFriendTimes
		/// &lt;= 0), the button gives. Otherwise the button is hidden and unbound. Example: values
		/// 0 and 1 hide it.
		/// </summary>
		public void SetEnergyLabel(bool isFriendItem = true)
		{
			if (mInfo == null || !isFriendItem)
			{
				return;
			}
			if (mInfo.friendGiveEnergyTimes > 0)
			{
				if (mEnergyBtnObj != null)
				{
					mEnergyBtnObj.SetActive(true);
				}
				if (energyLabel != null)
				{
					energyLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("get_energy");
				}
				if (mEnergyBtn != null)
				{
					mEnergyBtn.OnButtonClick = OnGetEnergyClick;
				}
			}
			else if (mInfo.giveEnergyToFriendTimes <= 0)
			{
				if (mEnergyBtnObj != null)
				{
					mEnergyBtnObj.SetActive(true);
				}
				if (energyLabel != null)
				{
					energyLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("give_energy");
				}
				if (mEnergyBtn != null)
				{
					mEnergyBtn.OnButtonClick = OnGiveEnergyClick;
				}
			}
			else
			{
				if (mEnergyBtnObj != null)
				{
					mEnergyBtnObj.SetActive(false);
				}
				if (energyLabel != null)
				{
					energyLabel.text = string.Empty;
				}
				if (mEnergyBtn != null)
				{
					mEnergyBtn.OnButtonClick = null;
				}
			}
		}

		/// <summary>
		/// Sends the collect request using the ID from the currently held info.
		/// </summary>
		private void OnGetEnergyClick()
		{
			MsgFriend.GetEnergyFromFriend(mInfo.fullID);
		}

		private void OnGiveEnergyClick()
		{
			MsgFriend.GiveEnergyToFriend(mInfo.fullID);
		}

		/// <summary>
		/// Writes the state back into the held FriendInfo before recolouring, so later reads of
		/// isOnline match the row. It does nothing while the row holds no info.
		/// </summary>
		public void SetOnlineState(bool isOnline)
		{
			if (mInfo != null)
			{
				mInfo.isOnline = isOnline;
				if (isOnline)
				{
					if (nameLabel != null)
					{
						nameLabel.color = Color.white;
					}
					if (levelLabel != null)
					{
						levelLabel.color = Color.white;
					}
					if (roleLabel != null)
					{
						roleLabel.color = Color.white;
					}
					if (pvpLabel != null)
					{
						pvpLabel.color = Color.white;
					}
					if (battleLabel != null)
					{
						battleLabel.color = Color.white;
					}
					if (mLevelTitleLabel != null)
					{
						mLevelTitleLabel.color = Color.white;
					}
					if (mRoleTitleLable != null)
					{
						mRoleTitleLable.color = Color.white;
					}
				}
				else
				{
					// Offline grey, the same value UIApproveItem uses, so both row types dim
					// alike.
					Color color = new Color(0.5294118f, 0.5294118f, 0.5294118f);
					if (nameLabel != null)
					{
						nameLabel.color = color;
					}
					if (levelLabel != null)
					{
						levelLabel.color = color;
					}
					if (roleLabel != null)
					{
						roleLabel.color = color;
					}
					if (pvpLabel != null)
					{
						pvpLabel.color = color;
					}
					if (battleLabel != null)
					{
						battleLabel.color = color;
					}
					if (mLevelTitleLabel != null)
					{
						mLevelTitleLabel.color = color;
					}
					if (mRoleTitleLable != null)
					{
						mRoleTitleLable.color = color;
					}
				}
				if (mHeadIcon != null)
				{
					mHeadIcon.SetIconDisableCol(!isOnline);
				}
			}
		}

		/// <summary>
		/// Same menu-opening flow as UIApproveItem.OnItemClick, driven by the row's mInfo.
		/// </summary>
		private void OnItemClick()
		{
			if (mInfo != null)
			{
				Singleton<PlayerMenuManager>.GetInstance().PlayerId = mInfo.fullID;
				Singleton<PlayerMenuManager>.GetInstance().PlayerName = mInfo.name;
				List<string> list = new List<string>();
				list.Add(mInfo.fullID.ToString());
				if (nameLabel != null)
				{
					list.Add(mInfo.name);
				}
				GameUIManager.instance.ShowWindow("FM_FunctionMenu", true, list);
				if (GameUIManager.instance.IsPanelVisible("PC2_Chat"))
				{
					GameUIManager.instance.ShowWindow("PC2_Chat", false);
				}
				if (GameUIManager.instance.IsPanelVisible("PFC_Chat"))
				{
					GameUIManager.instance.ShowWindow("PFC_Chat", false);
				}
				if (mInfo != null)
				{
					Singleton<PlayerMenuManager>.GetInstance().ChatTiTle = mInfo.name;
				}
				ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFreshChatTitle);
				if (clientEvent != null)
				{
					clientEvent.SetID(GameEventID.GEFreshChatTitle);
					clientEvent.AddParameter(mInfo.name);
				}
			}
		}
	}

	/// <summary>
	/// One reward row used by both invite tabs. An invite_reward or a facebook_reward fills it, and
	/// two sprites show reached or not reached. mParentObj is what OnClose destroys.
	/// </summary>
	private class InviteItem
	{
		public GameObject mParentObj;

		public UILabel mTitle;

		public UILabel mDesc;

		public UISheetItem mUISheetItem;

		public UISprite mStateSprite;

		private invite_reward mInfo;

		private facebook_reward mfbInfo;

		private UISprite mSpriteInviteYes;

		private UISprite mSpriteInviteNo;

		public InviteItem()
		{
		}

		/// <summary>
		/// A null parent leaves the row unbound, mParentObj included. The icon gets a UISheetItem
		/// component added at runtime and wired to the icon/b1 child for clicks.
		/// </summary>
		public void InitItem(GameObject parent)
		{
			if (!(null == parent))
			{
				mTitle = ObjectCommon.GetChildUILabel(parent, "l1");
				mDesc = ObjectCommon.GetChildUILabel(parent, "l2");
				mSpriteInviteYes = ObjectCommon.GetChildUISprite(parent, "yifafang");
				mSpriteInviteNo = ObjectCommon.GetChildUISprite(parent, "weifafang");
				GameObject iconObj = ObjectCommon.GetChild(parent, "icon");
				if (iconObj != null)
				{
					mUISheetItem = iconObj.AddComponent<UISheetItem>();
				}
				if (mUISheetItem != null)
				{
					mUISheetItem.spirteIcon = ObjectCommon.GetChildUISlicedSprite(parent, "icon/ss3");
					mUISheetItem.SetClickDelegate(ObjectCommon.GetChild(parent, "icon/b1"));
				}
				mParentObj = parent;
			}
		}

		/// <summary>
		/// The title is formatted from a static string with the required invite count. The reached
		/// sprite is then set from InviteManager's current count.
		/// </summary>
		public void SetValue(invite_reward info)
		{
			if (info == null)
			{
				return;
			}
			mInfo = info;
			if (null != mTitle)
			{
				string text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("invite_number_title"), info.number);
				mTitle.text = text;
			}
			if (null != mDesc)
			{
				mDesc.text = info.desc;
			}
			SetInviteState();
			if (mUISheetItem != null)
			{
				mUISheetItem.ResetItemInfo(Singleton<SheetManager>.GetInstance().GetItemSheet(info.item), 0);
			}
		}

		/// <summary>
		/// FB variant: same title and description, but reached is judged against FBInviteManager's
		/// count, passed in as a parameter.
		/// </summary>
		public void SetValue(facebook_reward info)
		{
			if (info == null)
			{
				return;
			}
			mfbInfo = info;
			if (null != mTitle)
			{
				string text = string.Format(T3StringManager.StringManagerParser.instance().GetStaticStringVal("invite_number_title"), info.number);
				mTitle.text = text;
			}
			if (null != mDesc)
			{
				mDesc.text = info.desc;
			}
			SetInviteState(FBInviteManager.GetInstance().CurInviteNum);
			if (mUISheetItem != null)
			{
				mUISheetItem.ResetItemInfo(Singleton<SheetManager>.GetInstance().GetItemSheet(info.item), 0);
			}
		}

		/// <summary>
		/// Reached means the current count is at least the reward's number. Example: a number of 5
		/// with 3 invites shows the not-reached sprite. The method does nothing for rows filled
		/// only with an FB reward.
		/// </summary>
		public void SetInviteState()
		{
			if (mInfo == null)
			{
				return;
			}
			if (Singleton<InviteManager>.GetInstance().CurInviteNum >= mInfo.number)
			{
				if (mSpriteInviteYes != null)
				{
					mSpriteInviteYes.gameObject.SetActive(true);
				}
				if (mSpriteInviteNo != null)
				{
					mSpriteInviteNo.gameObject.SetActive(false);
				}
			}
			else
			{
				if (mSpriteInviteYes != null)
				{
					mSpriteInviteYes.gameObject.SetActive(false);
				}
				if (mSpriteInviteNo != null)
				{
					mSpriteInviteNo.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Same comparison against the given count, used only for FB rows. Rows filled from
		/// invite_reward are left unchanged.
		/// </summary>
		public void SetInviteState(int invitenum)
		{
			if (mfbInfo != null)
			{
				if (invitenum >= mfbInfo.number)
				{
					if (mSpriteInviteYes != null)
					{
						mSpriteInviteYes.gameObject.SetActive(true);
					}
					if (mSpriteInviteNo != null)
					{
						mSpriteInviteNo.gameObject.SetActive(false);
					}
				}
				else
				{
					if (mSpriteInviteYes != null)
					{
						mSpriteInviteYes.gameObject.SetActive(false);
					}
					if (mSpriteInviteNo != null)
					{
						mSpriteInviteNo.gameObject.SetActive(true);
					}
				}
			}
		}

		/// <summary>
		/// Sets the two sprites directly from the flag. OnUpdateFBUI uses it to mark a reward as
		/// given regardless of the count.
		/// </summary>
		public void SetGiveState(bool isGive)
		{
			if (mSpriteInviteYes != null)
			{
				mSpriteInviteYes.gameObject.SetActive(isGive);
			}
			if (mSpriteInviteNo != null)
			{
				mSpriteInviteNo.gameObject.SetActive(!isGive);
			}
		}

		public facebook_reward GetFBRewardInfo()
		{
			return mfbInfo;
		}
	}
}

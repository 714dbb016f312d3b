/*
 * Drives the pay-award window, made up of a tab list and five content objects (first charge,
 * per-day, sum, favorable activities, VIP); ShowActivity or OnPayAwardRefurbish leaves only one of
 * these active. Awake resolves the children, attaches a panel component to each content object and
 * subscribes to client events, and OnRemove removes those subscriptions. ShowTabInfo rebuilds the
 * tab list from the user's VIP experience and the events held by ClientEventExManager, then
 * SelectActivity appends the VIP tab and presses one tab. Clicks on an ActivityTabItem raise
 * GEPayAwardRefurbish or GEPayAwardTypeRefurbish, which come back here to swap the content.
 */
using System;
using System.Collections.Generic;
using Common;
using FenteDex;
using UnityEngine;

internal class UIPayAwardPanel2 : GameUIPanelBase
{
	/// <summary>
	/// Same bound ActivityTabItem uses; ShowActivity ignores types at or above it.
	/// </summary>
	private const int ActivityTypeLimit = 2019;

	private ExUIButton mQuitButton;
	private ExUIListViewTest mCloneTabList;
	private GameObject mChargeFirstObj;
	private GameObject mChargePerDayObj;
	private GameObject mChargeSumObj;
	private GameObject mOthersObj;
	private GameObject mVipObj;
	private ChargeFirstPanel mChargeFirstPanel;
	private ChargePerDayPanel mChargePerDayPanel;
	private ChargeSumPanel mChargeSumPanel;
	private OthersActivityPanel mOthersActivityPanel;
	private VipRewardPanel mVipRewardPanel;

	private void Awake()
	{
		// All children hang under Anchor/Window; without it the panel keeps null references and
		// subscribes to no client events.
		GameObject child = ObjectCommon.GetChild(this.gameObject, "Anchor/Window", false);
		if (child == null)
		{
			return;
		}
		this.mQuitButton = ObjectCommon.AddChildComponent<ExUIButton>(child, "lv0/b_quit");
		if (this.mQuitButton != null)
		{
			this.mQuitButton.OnButtonClick = new TmUiEvent(this.OnButtonQuitClicked);
		}
		this.mCloneTabList = ObjectCommon.GetChildExUIListViewTest(child, "lv1/sv/ExUIGrid/ExUIDragPanelContents/mission");
		this.mChargeFirstObj = ObjectCommon.GetChild(child, "shouchong", false);
		// Each content object starts hidden and gets its panel component here; ShowActivity later
		// activates one and calls its ShowInfo.
		if (this.mChargeFirstObj != null)
		{
			this.mChargeFirstObj.SetActive(false);
			this.mChargeFirstPanel = this.mChargeFirstObj.AddComponent<ChargeFirstPanel>();
		}
		this.mChargePerDayObj = ObjectCommon.GetChild(child, "meiri", false);
		if (this.mChargePerDayObj != null)
		{
			this.mChargePerDayObj.SetActive(false);
			this.mChargePerDayPanel = this.mChargePerDayObj.AddComponent<ChargePerDayPanel>();
		}
		this.mChargeSumObj = ObjectCommon.GetChild(child, "leiji", false);
		if (this.mChargeSumObj != null)
		{
			this.mChargeSumObj.SetActive(false);
			this.mChargeSumPanel = this.mChargeSumObj.AddComponent<ChargeSumPanel>();
		}
		this.mOthersObj = ObjectCommon.GetChild(child, "youhui", false);
		if (this.mOthersObj != null)
		{
			this.mOthersObj.SetActive(false);
			this.mOthersActivityPanel = this.mOthersObj.AddComponent<OthersActivityPanel>();
		}
		this.mVipObj = ObjectCommon.GetChild(child, "vip", false);
		if (this.mVipObj != null)
		{
			this.mVipObj.SetActive(false);
			this.mVipRewardPanel = this.mVipObj.AddComponent<VipRewardPanel>();
		}
		// These subscriptions last from Awake until OnRemove, independent of OnShow and OnClose,
		// so the handlers run whenever these events are raised and must tolerate null children.
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPayAwardRefurbish, new ClientEventManager.VoidDelegate(this.OnPayAwardRefurbish));
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEPayAwardTypeRefurbish, new ClientEventManager.VoidDelegate(this.OnPayAwardTypeRefurbish));
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEShopInfoChanged, new ClientEventManager.VoidDelegate(this.OnRefurbishTabInfo));
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEVipLevelChanged, new ClientEventManager.VoidDelegate(this.OnVipLevelChanged));
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEVIPQuestChange, new ClientEventManager.VoidDelegate(this.OnVipCanAwardChange));
	}

	public override void OnShow(object showParam = null)
	{
		this.ShowTabInfo();
		// Flush and change notifications from ClientEventExManager rebuild the whole tab list;
		// OnClose unregisters both with new delegates of the same target and method, which C#
		// delegate equality treats as equal.
		Singleton<ClientEventExManager>.GetInstance().RegisterEventsFlushHandle(new VoidDelegate(this.ShowTabInfo));
		Singleton<ClientEventExManager>.GetInstance().RegisterEventChangeHandle(new ClientEventExManager.OnActOperatedHandle(this.OnEventChanged));
	}

	private void OnVipLevelChanged(ClientEvent eve)
	{
		this.ShowTabInfo();
	}

	private void OnVipCanAwardChange(ClientEvent eve)
	{
		// Only the VIP tab's badge is refreshed; other tabs ignore the quest count.
		if (this.mCloneTabList == null || this.mCloneTabList.GetCount() < 1)
		{
			return;
		}
		int num = 0;
		// Slots are addressed by a byte index, matching GetElmBySlot's parameter.
		while ((byte)num < this.mCloneTabList.GetCount())
		{
			ActivityTabItem activityTabItem = this.mCloneTabList.GetElmBySlot((byte)num) as ActivityTabItem;
			if (activityTabItem != null && activityTabItem.mTActivityTypeEx == TActivityTypeEx.enClientVip)
			{
				uint canAwardVIPQuestNB = Singleton<QuestMgrEx>.GetInstance().GetCanAwardVIPQuestNB();
				activityTabItem.ShowAwardCount(canAwardVIPQuestNB);
			}
			num++;
		}
	}

	public override void OnClose()
	{
		Singleton<ClientEventExManager>.GetInstance().UnRegisterEventsFlushHandle(new VoidDelegate(this.ShowTabInfo));
		Singleton<ClientEventExManager>.GetInstance().UnRegisterEventChangeHandle(new ClientEventExManager.OnActOperatedHandle(this.OnEventChanged));
	}

	public override void OnRemove()
	{
		this.mQuitButton = null;
		if (this.mCloneTabList != null)
		{
			this.mCloneTabList.Clear();
			this.mCloneTabList = null;
		}
		this.mChargeFirstObj = null;
		this.mChargePerDayObj = null;
		this.mChargeSumObj = null;
		this.mOthersObj = null;
		this.mVipObj = null;
		// Unsubscribes the five handlers added in Awake.
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPayAwardRefurbish, new ClientEventManager.VoidDelegate(this.OnPayAwardRefurbish));
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEPayAwardTypeRefurbish, new ClientEventManager.VoidDelegate(this.OnPayAwardTypeRefurbish));
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEShopInfoChanged, new ClientEventManager.VoidDelegate(this.OnRefurbishTabInfo));
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEVipLevelChanged, new ClientEventManager.VoidDelegate(this.OnVipLevelChanged));
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEVIPQuestChange, new ClientEventManager.VoidDelegate(this.OnVipCanAwardChange));
	}

	private void OnButtonQuitClicked()
	{
		// Hides the window registered as PPA_PayAward, only if it is currently visible.
		if (GameUIManager.instance.IsPanelVisible("PPA_PayAward"))
		{
			GameUIManager.instance.ShowWindow("PPA_PayAward", false, null, null);
		}
	}

	/// <summary>
	/// Any operation on any event triggers a full rebuild; the changed event and operation code are
	/// not used.
	/// </summary>
	private void OnEventChanged(IEventBase changedEvent, int opearCode)
	{
		this.ShowTabInfo();
	}

	private void OnRefurbishTabInfo(ClientEvent eve)
	{
		int num = 0;
		// Acts only when the first int parameter equals 9; any other value returns at once.
		eve.GetParameterInt32(ref num, 0);
		if (9 != num)
		{
			return;
		}
		if (this.mCloneTabList == null)
		{
			return;
		}
		bool flag = false;
		List<IEventBase> events = Singleton<ClientEventExManager>.GetInstance().GetEvents();
		if (events != null)
		{
			int i = 0;
			// If a favorable-activity tab (client, NiuerRun or MystShop) is already listed, the
			// method returns without adding or reselecting, so repeated shop notifications add no
			// second one.
			while ((byte)i < this.mCloneTabList.GetCount())
			{
				ActivityTabItem activityTabItem = this.mCloneTabList.GetElmBySlot((byte)i) as ActivityTabItem;
				if (activityTabItem != null && (activityTabItem.mTActivityTypeEx == TActivityTypeEx.enClientFavorableAct || activityTabItem.mTActivityTypeEx == TActivityTypeEx.enActNiuerRun || activityTabItem.mTActivityTypeEx == TActivityTypeEx.enActMystShop))
				{
					return;
				}
				i++;
			}
			// Only the first MystShop or NiuerRun event that gets a tab is added; the break stops
			// further matches, and a null AddElmToList result lets the loop try the next event.
			for (int j = 0; j < events.Count; j++)
			{
				if (events[j] != null)
				{
					if (events[j].GetType() == TActivityTypeEx.enActMystShop || events[j].GetType() == TActivityTypeEx.enActNiuerRun)
					{
						ActivityTabItem activityTabItem2 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
						if (activityTabItem2 != null)
						{
							activityTabItem2.Fill(events[j]);
							activityTabItem2.uiTab.pressed = false;
							flag = true;
							break;
						}
					}
				}
			}
		}
		// With no such event, a time-limited shop check adds a type-bound favorable tab instead;
		// if that check also fails, no favorable tab is added but SelectActivity still runs.
		if (!flag)
		{
			flag = Singleton<SuperTradeManager>.GetInstance().CheckTimeLimitedShop(Setting.TimeShopTab);
			if (flag)
			{
				ActivityTabItem activityTabItem3 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
				if (activityTabItem3 != null)
				{
					activityTabItem3.Fill(TActivityTypeEx.enClientFavorableAct);
				}
			}
		}
		this.SelectActivity();
	}

	private void ShowTabInfo()
	{
		if (this.mCloneTabList == null)
		{
			return;
		}
		// Rebuilds from scratch on each call, giving a fixed order: first charge, per-day, sum,
		// each charge-each or charge-first event in list order, one favorable tab, then the VIP
		// tab from SelectActivity.
		this.mCloneTabList.Clear();
		List<IEventBase> events = Singleton<ClientEventExManager>.GetInstance().GetEvents();
		UserEntity userEntity = Singleton<EntityManager>.GetInstance().GetUserEntity();
		// The first-charge tab appears only while the user's VIP experience is exactly 0; a
		// missing user entity also omits it.
		if (userEntity != null && userEntity.GetVipExpValue() == 0L)
		{
			ActivityTabItem activityTabItem = this.mCloneTabList.AddElmToList<ActivityTabItem>();
			if (activityTabItem != null)
			{
				activityTabItem.Fill(TActivityTypeEx.enClientFirstCharge);
			}
		}
		if (Singleton<ClientEventExManager>.GetInstance().CheckEvent(TActivityTypeEx.enChargePerDay))
		{
			ActivityTabItem activityTabItem2 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
			if (activityTabItem2 != null)
			{
				activityTabItem2.Fill(TActivityTypeEx.enChargePerDay);
				activityTabItem2.uiTab.pressed = false;
			}
		}
		if (Singleton<ClientEventExManager>.GetInstance().CheckEvent(TActivityTypeEx.enChargeSum))
		{
			ActivityTabItem activityTabItem3 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
			if (activityTabItem3 != null)
			{
				activityTabItem3.Fill(TActivityTypeEx.enChargeSum);
				activityTabItem3.uiTab.pressed = false;
			}
		}
		if (events != null)
		{
			for (int i = 0; i < events.Count; i++)
			{
				if (events[i] != null)
				{
					// Each enChargeEach or enChargeFirst event gets its own event-bound tab, so
					// clicks on it go through OnPayAwardRefurbish.
					if (events[i].GetType() == TActivityTypeEx.enChargeEach || events[i].GetType() == TActivityTypeEx.enChargeFirst)
					{
						ActivityTabItem activityTabItem4 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
						if (activityTabItem4 != null)
						{
							activityTabItem4.Fill(events[i]);
							activityTabItem4.uiTab.pressed = false;
						}
					}
				}
			}
		}
		int j = 0;
		// Same duplicate guard as OnRefurbishTabInfo; if it returns, SelectActivity is skipped for
		// this rebuild.
		while ((byte)j < this.mCloneTabList.GetCount())
		{
			ActivityTabItem activityTabItem5 = this.mCloneTabList.GetElmBySlot((byte)j) as ActivityTabItem;
			if (activityTabItem5 != null && (activityTabItem5.mTActivityTypeEx == TActivityTypeEx.enClientFavorableAct || activityTabItem5.mTActivityTypeEx == TActivityTypeEx.enActNiuerRun || activityTabItem5.mTActivityTypeEx == TActivityTypeEx.enActMystShop))
			{
				return;
			}
			j++;
		}
		// The favorable tab comes from the first matching event, else from the time-limited shop
		// check, as in OnRefurbishTabInfo.
		bool flag = false;
		if (events != null)
		{
			for (int k = 0; k < events.Count; k++)
			{
				if (events[k] != null)
				{
					if (events[k].GetType() == TActivityTypeEx.enActMystShop || events[k].GetType() == TActivityTypeEx.enActNiuerRun)
					{
						ActivityTabItem activityTabItem6 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
						if (activityTabItem6 != null)
						{
							activityTabItem6.Fill(events[k]);
							activityTabItem6.uiTab.pressed = false;
							flag = true;
							break;
						}
					}
				}
			}
		}
		if (!flag)
		{
			flag = Singleton<SuperTradeManager>.GetInstance().CheckTimeLimitedShop(Setting.TimeShopTab);
			if (flag)
			{
				ActivityTabItem activityTabItem7 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
				if (activityTabItem7 != null)
				{
					activityTabItem7.Fill(TActivityTypeEx.enClientFavorableAct);
				}
			}
		}
		this.SelectActivity();
	}

	private void SelectActivity()
	{
		if (this.mCloneTabList == null)
		{
			return;
		}
		// The VIP tab is appended when no tab of that type exists yet, whichever events are
		// active.
		bool flag = true;
		int i = 0;
		while ((byte)i < this.mCloneTabList.GetCount())
		{
			ActivityTabItem activityTabItem = this.mCloneTabList.GetElmBySlot((byte)i) as ActivityTabItem;
			if (activityTabItem != null && activityTabItem.mTActivityTypeEx == TActivityTypeEx.enClientVip)
			{
				flag = false;
				break;
			}
			i++;
		}
		if (flag)
		{
			ActivityTabItem activityTabItem2 = this.mCloneTabList.AddElmToList<ActivityTabItem>();
			if (activityTabItem2 != null)
			{
				activityTabItem2.Fill(TActivityTypeEx.enClientVip);
			}
		}
		ActivityTabItem activityTabItem3 = null;
		// The show arguments are read and then removed, so a SelectVipTab request is consumed by
		// this call and later rebuilds fall back to slot 0.
		List<string> list = GameUIManager.instance.GetShowArgs("PPA_PayAward") as List<string>;
		GameUIManager.instance.RemoveShowArgs("PPA_PayAward");
		// With SelectVipTab as the first argument every VIP tab is pressed and its related object
		// shown; otherwise the tab in slot 0 is pressed.
		if (list != null && list.Count > 0 && list[0] == "SelectVipTab")
		{
			for (int j = 0; j < this.mCloneTabList.GetCount(); j++)
			{
				activityTabItem3 = (this.mCloneTabList.GetElmBySlot((byte)j) as ActivityTabItem);
				if (activityTabItem3 != null && activityTabItem3.mTActivityTypeEx == TActivityTypeEx.enClientVip)
				{
					activityTabItem3.uiTab.pressed = true;
					if (activityTabItem3.uiTab.mRelateObj != null)
					{
						activityTabItem3.uiTab.mRelateObj.SetActive(true);
					}
				}
			}
		}
		else
		{
			activityTabItem3 = (this.mCloneTabList.GetElmBySlot(0) as ActivityTabItem);
			if (activityTabItem3 != null)
			{
				activityTabItem3.uiTab.pressed = true;
				if (activityTabItem3.uiTab.mRelateObj != null)
				{
					activityTabItem3.uiTab.mRelateObj.SetActive(true);
				}
			}
		}
	}

	private void OnPayAwardRefurbish(ClientEvent eve)
	{
		// The event id arrives as a string from ActivityTabItem.OnTabClick; Convert.ToUInt32
		// throws on text that is not a valid uint.
		string s = string.Empty;
		uint id = 0u;
		eve.GetParameterString(ref s, 0);
		id = Convert.ToUInt32(s);
		// Any event-bound tab, whatever its activity type, shows the favorable-activity object and
		// hides the other four.
		if (this.mChargeFirstObj != null)
		{
			this.mChargeFirstObj.SetActive(false);
		}
		if (this.mChargePerDayObj != null)
		{
			this.mChargePerDayObj.SetActive(false);
		}
		if (this.mChargeSumObj != null)
		{
			this.mChargeSumObj.SetActive(false);
		}
		if (this.mOthersObj != null)
		{
			this.mOthersObj.SetActive(true);
		}
		if (this.mVipObj != null)
		{
			this.mVipObj.SetActive(false);
		}
		// OthersActivityId is written before ShowInfo runs; ShowActivity writes 0 here for the
		// type-bound favorable tab.
		if (this.mOthersActivityPanel != null)
		{
			Singleton<ClientEventExManager>.GetInstance().OthersActivityId = id;
			this.mOthersActivityPanel.ShowInfo();
		}
	}

	private void OnPayAwardTypeRefurbish(ClientEvent eve)
	{
		TActivityTypeEx param = TActivityTypeEx.Unknown;
		// Starts as Unknown before reading the type sent by a type-bound tab.
		eve.GetParameter<TActivityTypeEx>(ref param, 0);
		this.ShowActivity(param);
	}

	private void ShowActivity(TActivityTypeEx tActivityTypeEx)
	{
		// Out-of-range types change nothing, not even the type recorded in ClientEventExManager.
		if ((int)tActivityTypeEx >= ActivityTypeLimit)
		{
			return;
		}
		// The type is recorded before any content changes; a type matching none of the branches
		// below is recorded but leaves the content objects as they were.
		Singleton<ClientEventExManager>.GetInstance().SetActivityType(tActivityTypeEx);
		// Each branch makes one of the five content objects active, hides the other four and calls
		// ShowInfo on the active one's panel if present.
		if (tActivityTypeEx == TActivityTypeEx.enClientFirstCharge)
		{
			if (this.mChargeFirstObj != null)
			{
				this.mChargeFirstObj.SetActive(true);
				if (this.mChargeFirstPanel != null)
				{
					this.mChargeFirstPanel.ShowInfo();
				}
			}
			if (this.mChargePerDayObj != null)
			{
				this.mChargePerDayObj.SetActive(false);
			}
			if (this.mChargeSumObj != null)
			{
				this.mChargeSumObj.SetActive(false);
			}
			if (this.mOthersObj != null)
			{
				this.mOthersObj.SetActive(false);
			}
			if (this.mVipObj != null)
			{
				this.mVipObj.SetActive(false);
			}
		}
		else if (tActivityTypeEx == TActivityTypeEx.enChargePerDay)
		{
			if (this.mChargeFirstObj != null)
			{
				this.mChargeFirstObj.SetActive(false);
			}
			if (this.mChargeSumObj != null)
			{
				this.mChargeSumObj.SetActive(false);
			}
			if (this.mOthersObj != null)
			{
				this.mOthersObj.SetActive(false);
			}
			if (this.mVipObj != null)
			{
				this.mVipObj.SetActive(false);
			}
			if (this.mChargePerDayObj != null)
			{
				this.mChargePerDayObj.SetActive(true);
				if (this.mChargePerDayPanel != null)
				{
					this.mChargePerDayPanel.ShowInfo();
				}
			}
		}
		else if (tActivityTypeEx == TActivityTypeEx.enChargeSum)
		{
			if (this.mChargeFirstObj != null)
			{
				this.mChargeFirstObj.SetActive(false);
			}
			if (this.mChargePerDayObj != null)
			{
				this.mChargePerDayObj.SetActive(false);
			}
			if (this.mChargeSumObj != null)
			{
				this.mChargeSumObj.SetActive(true);
				if (this.mChargeSumPanel != null)
				{
					this.mChargeSumPanel.ShowInfo();
				}
			}
			if (this.mOthersObj != null)
			{
				this.mOthersObj.SetActive(false);
			}
			if (this.mVipObj != null)
			{
				this.mVipObj.SetActive(false);
			}
		}
		else if (tActivityTypeEx == TActivityTypeEx.enClientFavorableAct)
		{
			if (this.mChargeFirstObj != null)
			{
				this.mChargeFirstObj.SetActive(false);
			}
			if (this.mChargePerDayObj != null)
			{
				this.mChargePerDayObj.SetActive(false);
			}
			if (this.mChargeSumObj != null)
			{
				this.mChargeSumObj.SetActive(false);
			}
			if (this.mOthersObj != null)
			{
				this.mOthersObj.SetActive(true);
			}
			if (this.mVipObj != null)
			{
				this.mVipObj.SetActive(false);
			}
			// Writes 0 where OnPayAwardRefurbish writes the clicked event's id.
			if (this.mOthersActivityPanel != null)
			{
				Singleton<ClientEventExManager>.GetInstance().OthersActivityId = 0u;
				this.mOthersActivityPanel.ShowInfo();
			}
		}
		else if (tActivityTypeEx == TActivityTypeEx.enClientVip)
		{
			if (this.mChargeFirstObj != null)
			{
				this.mChargeFirstObj.SetActive(false);
			}
			if (this.mChargePerDayObj != null)
			{
				this.mChargePerDayObj.SetActive(false);
			}
			if (this.mChargeSumObj != null)
			{
				this.mChargeSumObj.SetActive(false);
			}
			if (this.mOthersObj != null)
			{
				this.mOthersObj.SetActive(false);
			}
			if (this.mVipObj != null)
			{
				this.mVipObj.SetActive(true);
				if (this.mVipRewardPanel != null)
				{
					this.mVipRewardPanel.ShowInfo(true);
				}
			}
		}
	}
}

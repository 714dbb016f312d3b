/*
 * Builds one tab of the award window's tab list: a caption from the static string table, plus a
 * red badge with a count of claimable VIP quests that appears only on the VIP tab. A tab is bound
 * either to a live event object through Fill(IEventBase) or to a bare activity type through
 * Fill(TActivityTypeEx), and that binding decides what a click broadcasts. Init must run first so
 * the label, badge and ExUITab are resolved. Both Fill overloads then set the caption and badge,
 * and OnTabClick raises a client event that UIPayAwardPanel2 handles to switch the visible
 * content.
 */
using Common;
using FenteDex;
using UnityEngine;

internal class ActivityTabItem : EXUIListItemTest
{
	/// <summary>
	/// Type values at or above this bound are ignored by Fill(TActivityTypeEx);
	/// UIPayAwardPanel2.ShowActivity applies the same bound.
	/// </summary>
	private const int ActivityTypeLimit = 2019;

	public UILabel mAwardCount;
	public UISprite mRedIcon;
	/// <summary>
	/// Starts as Unknown and is overwritten by either Fill overload; UIPayAwardPanel2 scans tabs by
	/// this value to find the VIP and favorable-activity tabs.
	/// </summary>
	public TActivityTypeEx mTActivityTypeEx = TActivityTypeEx.Unknown;
	public ExUIRichLabel mTabLabel;
	/// <summary>
	/// Non-null only when the tab was filled from an event; OnTabClick uses this to choose between
	/// sending the event id or the activity type.
	/// </summary>
	public IEventBase mIEventBase;
	public ExUITab uiTab;

	public override void Init(GameObject obj)
	{
		// A null object skips base.Init as well, leaving every child reference null; a later Fill
		// then only logs an error from SetTabLabelInfo.
		if (obj == null)
		{
			return;
		}
		base.Init(obj);
		this.mObj = obj;
		this.mTabLabel = ObjectCommon.GetChildRichLabel(this.mObj, "rl1");
		this.mAwardCount = ObjectCommon.GetChildUILabel(this.mObj, "prompt/l1");
		if (this.mAwardCount != null)
		{
			this.mAwardCount.text = string.Empty;
		}
		this.mRedIcon = ObjectCommon.GetChildUISprite(this.mObj, "prompt/s1");
		if (this.mRedIcon != null)
		{
			this.mRedIcon.gameObject.SetActive(false);
		}
		this.uiTab = this.mObj.GetComponent<ExUITab>();
		if (this.uiTab != null)
		{
			// Clicks on the tab component route to OnTabClick, which raises the refresh events the
			// panel listens for.
			this.uiTab.OnClickHandler = new ExUITab.VoidDelegate(this.OnTabClick);
		}
	}

	public override void Reset(GameObject parent)
	{
		if (this.mTabLabel != null)
		{
			this.mTabLabel.text = string.Empty;
		}
		// Clearing the bound event makes a later click fall back to the type-based event unless
		// Fill(IEventBase) runs again.
		this.mIEventBase = null;
		base.Reset(parent);
	}

	public override void Release()
	{
		if (this.mTabLabel != null)
		{
			this.mTabLabel.text = string.Empty;
		}
		this.mTabLabel = null;
		this.mIEventBase = null;
		// Detaching the handler stops the ExUITab from calling into this item after it is
		// released.
		if (this.uiTab != null)
		{
			this.uiTab.OnClickHandler = null;
		}
		this.uiTab = null;
		base.Release();
	}

	public void Fill(IEventBase iEventBase)
	{
		// A null event leaves the previous binding, caption and badge untouched.
		if (iEventBase == null)
		{
			return;
		}
		this.mIEventBase = iEventBase;
		// GetType here is the event's own member returning its TActivityTypeEx, not
		// System.Object.GetType.
		this.mTActivityTypeEx = iEventBase.GetType();
		string tabText = string.Empty;
		IChargeActEx chargeActEx = iEventBase as IChargeActEx;
		// A charge activity with a non-empty description uses that text as caption; otherwise the
		// caption comes from the static string table keyed by type.
		if (chargeActEx != null && chargeActEx.mDesc != string.Empty && chargeActEx.mDesc != string.Empty)
		{
			tabText = chargeActEx.mDesc;
		}
		else
		{
			// enActNiuerRun and enActMystShop share the favorableAct caption; a type without a
			// case leaves the caption empty.
			switch (iEventBase.GetType())
			{
			case TActivityTypeEx.enKunLunJing:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enKunLunJing");
				break;
			case TActivityTypeEx.enMultipve:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enMultipve");
				break;
			case TActivityTypeEx.enChallenge:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChallenge");
				break;
			case TActivityTypeEx.enMulti:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enMulti");
				break;
			case TActivityTypeEx.enImbattle:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enImbattle");
				break;
			case TActivityTypeEx.enGuide:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enGuide");
				break;
			case TActivityTypeEx.enMeet:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enMeet");
				break;
			case TActivityTypeEx.enActNiuerRun:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("favorableAct");
				break;
			case TActivityTypeEx.enActMystShop:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("favorableAct");
				break;
			case TActivityTypeEx.enChargeFirst:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeFirst");
				break;
			case TActivityTypeEx.enChargePerDay:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargePerDay");
				break;
			case TActivityTypeEx.enChargeSum:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeSum");
				break;
			case TActivityTypeEx.enChargeEach:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeEach");
				break;
			case TActivityTypeEx.enExpBonus:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enExpBonus");
				break;
			case TActivityTypeEx.enNbActType:
				tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enNbActType");
				break;
			}
		}
		this.SetTabLabelInfo(tabText);
	}

	public void Fill(TActivityTypeEx tActivityTypeEx)
	{
		// Rejects out-of-range types before any field changes, so the tab keeps its earlier state.
		if ((int)tActivityTypeEx >= ActivityTypeLimit)
		{
			return;
		}
		this.mTActivityTypeEx = tActivityTypeEx;
		// Dropping any event binding makes OnTabClick send GEPayAwardTypeRefurbish with this type.
		this.mIEventBase = null;
		string tabText = string.Empty;
		// Unlike the event overload, this switch also covers enClientFirstCharge,
		// enClientFavorableAct and enClientVip; enClientFavorableAct reuses the favorableAct
		// caption.
		switch (tActivityTypeEx)
		{
		case TActivityTypeEx.enKunLunJing:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enKunLunJing");
			break;
		case TActivityTypeEx.enMultipve:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enMultipve");
			break;
		case TActivityTypeEx.enChallenge:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChallenge");
			break;
		case TActivityTypeEx.enMulti:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enMulti");
			break;
		case TActivityTypeEx.enImbattle:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enImbattle");
			break;
		case TActivityTypeEx.enGuide:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enGuide");
			break;
		case TActivityTypeEx.enMeet:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enMeet");
			break;
		case TActivityTypeEx.enActNiuerRun:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("favorableAct");
			break;
		case TActivityTypeEx.enActMystShop:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("favorableAct");
			break;
		case TActivityTypeEx.enClientFirstCharge:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enClientFirstCharge");
			break;
		case TActivityTypeEx.enChargeFirst:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeFirst");
			break;
		case TActivityTypeEx.enChargePerDay:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargePerDay");
			break;
		case TActivityTypeEx.enChargeSum:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeSum");
			break;
		case TActivityTypeEx.enChargeEach:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enChargeEach");
			break;
		case TActivityTypeEx.enClientFavorableAct:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("favorableAct");
			break;
		case TActivityTypeEx.enExpBonus:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enExpBonus");
			break;
		case TActivityTypeEx.enNbActType:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enNbActType");
			break;
		case TActivityTypeEx.enClientVip:
			tabText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("enClientVip");
			break;
		}
		this.SetTabLabelInfo(tabText);
	}

	private void SetTabLabelInfo(string tabText)
	{
		// The VIP quest count is fetched for every tab, but ShowAwardCount shows it only on the
		// enClientVip tab, so mTActivityTypeEx must already be set before this call.
		uint canAwardVIPQuestNB = Singleton<QuestMgrEx>.GetInstance().GetCanAwardVIPQuestNB();
		this.ShowAwardCount(canAwardVIPQuestNB);
		if (this.mTabLabel != null)
		{
			this.mTabLabel.text = tabText;
		}
		else
		{
			DebugLog.LogError("mTabLabel is not exsit");
		}
	}

	private void OnTabClick()
	{
		// An event-bound tab sends its event id as a string, which OnPayAwardRefurbish parses back
		// to a uint; a type-bound tab sends the TActivityTypeEx itself.
		if (this.mIEventBase != null)
		{
			ClientEvent clientEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPayAwardRefurbish);
			if (clientEvent != null)
			{
				clientEvent.AddParameter(this.mIEventBase.GetID().ToString());
			}
		}
		else
		{
			ClientEvent clientEvent2 = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEPayAwardTypeRefurbish);
			if (clientEvent2 != null)
			{
				clientEvent2.AddParameter(this.mTActivityTypeEx);
			}
		}
	}

	public void ShowAwardCount(uint count)
	{
		// The badge appears only when the count is at least 1 and this is the VIP tab: a count of
		// 3 on the VIP tab shows "3" with the red icon, while 3 on a charge-sum tab or 0 on the
		// VIP tab clears the text and hides the icon.
		if (count < 1u || this.mTActivityTypeEx != TActivityTypeEx.enClientVip)
		{
			if (this.mAwardCount != null)
			{
				this.mAwardCount.text = string.Empty;
			}
			if (this.mRedIcon != null)
			{
				this.mRedIcon.gameObject.SetActive(false);
			}
		}
		else
		{
			if (this.mAwardCount != null)
			{
				this.mAwardCount.text = count.ToString();
			}
			if (this.mRedIcon != null)
			{
				this.mRedIcon.gameObject.SetActive(true);
			}
		}
	}
}

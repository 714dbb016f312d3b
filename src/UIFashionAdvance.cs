/*
 * Runs a panel where the player picks a main and a vice fashion item, sees the advanced preview,
 * two material slots and the LingQi and money costs, and then requests an advance. The panel keeps
 * almost no state of its own: the picks, costs and material needs are read from the
 * FashionAdvanceManager singleton. The panel redraws when the ClientEventManager events registered
 * in Awake fire. A pick made in the item selector is posted as a GEClickFashionItem event, and the
 * panel changes only when a later flush event arrives. The advance button runs CheckCorrectly,
 * then a consume step, then a confirmation window, and only then SendAdvance. CheckFashionAdvance
 * repeats the same checks silently to decide whether the button is emphasized.
 */
using UnityEngine;
using System.Collections.Generic;
using T3Sheets;
using Common;
using INVENTORY;
using FenteDex;
using ProtoTable;

internal class UIFashionAdvance : GameUIPanelBase
{
	private const int MaterialCount = 3;

	private ExUIRichLabel mLingQiSpendLabel;

	private ExUIRichLabel mMoneySpendLabel;

	private ExUIButton mAdvanceBtn;

	private UIGameItemEx2 mPreLookIcon;

	private UIGameItemEx2 mMainFashionIcon;

	private UIGameItemEx2 mViceFashionIcon;

	private ExUIButton mSelectMainFashionBtn;

	private ExUIButton mSelectViceFashionBtn;

	private UIGameItemEx2 mItemOne;

	private UIGameItemEx2 mItemTwo;

	private ParticleSystem mSuccessEffect;

	private AudioSource mSuccessAudio;

	/// <summary>
	/// Shared scratch builder used by the label refreshes and CheckCorrectly; each use first sets
	/// Length to 0 so no text carries over from an earlier call.
	/// </summary>
	private StringBuilderEx mStrBuilder = new StringBuilderEx(32);

	private void Awake()
	{

        // Each lookup below can end Awake early. If Anchor/Window, lv0 or lv1 is missing, the
        // later fields stay null and none of the event handlers are registered, which is why other
        // methods test fields for null.
        GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
		if (anchor == null)
			return;
		//关闭部分
		ExUIButton quitBtn = ObjectCommon.GetChildExUIButton(anchor, "bquit");
		if(quitBtn != null)
		{
			quitBtn.OnButtonClick = OnCloseClick;
		}
		//第一部分
		GameObject goDivOne = ObjectCommon.GetChild(anchor, "lv0", false);
		if(goDivOne == null)
			return;
		mAdvanceBtn = ObjectCommon.GetChildExUIButton(goDivOne, "b1");
		if(mAdvanceBtn != null)
		{
			mAdvanceBtn.OnButtonClick = OnAdvanceClick;
		}
		//第二部分
		GameObject goDivTwo = ObjectCommon.GetChild(anchor, "lv1", false);
		if(goDivTwo == null)
			return;
		// The audio source is found under the anchor rather than lv1, but this line is reached
		// only when lv1 exists.
		mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(anchor, "music/m_monster");
		//1、展示图标
		mPreLookIcon = ObjectCommon.AddChildComponent<UIGameItemEx2>(goDivTwo, "it0");
		mMainFashionIcon = ObjectCommon.AddChildComponent<UIGameItemEx2>(goDivTwo, "it1");
		mSelectMainFashionBtn = ObjectCommon.GetChildExUIButton(goDivTwo, "it1/b1");
		if(mSelectMainFashionBtn != null)
		{
			mSelectMainFashionBtn.OnButtonClick = OnSelectMainFashionClick;
		}
		mViceFashionIcon = ObjectCommon.AddChildComponent<UIGameItemEx2>(goDivTwo, "it2");
		mSelectViceFashionBtn = ObjectCommon.GetChildExUIButton(goDivTwo, "it2/b1");
		if(mSelectViceFashionBtn != null)
		{
			mSelectViceFashionBtn.OnButtonClick = OnSelectViceFashionClick;
		}
		//显示灵气消耗
		mLingQiSpendLabel = ObjectCommon.GetChildRichLabel(goDivTwo, "rl4");
		//显示金钱消耗
		mMoneySpendLabel = ObjectCommon.GetChildRichLabel(goDivTwo, "rl5");
		//显示材料一
		mItemOne = ObjectCommon.AddChildComponent<UIGameItemEx2>(goDivTwo, "it3");
		ExUIButton btnItemOne = ObjectCommon.GetChildExUIButton(goDivTwo, "it3/b1");
		if(btnItemOne != null)
		{
			// The it3 tip shows material index 1 and the it4 tip shows index 2. Material index 0
			// is checked in CheckCorrectly by name but has no slot of its own here.
			btnItemOne.OnButtonClick = OnShowTipClickOne;
		}
		//显示材料二
		mItemTwo = ObjectCommon.AddChildComponent<UIGameItemEx2>(goDivTwo, "it4");
		ExUIButton btnItemTwo = ObjectCommon.GetChildExUIButton(goDivTwo, "it4/b1");
		if(btnItemTwo != null)
		{
			btnItemTwo.OnButtonClick = OnShowTipClickTwo;
		}
		//注册各种界面刷新事件
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushMainFashionInfo, FlushFashionInfo);		//刷新事件
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEMoneyChanged, OnAdvancedInfoChanged);			//金钱数值改变
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GERichesChanged, OnAdvancedInfoChanged);			//消耗的灵气改变
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushViceFashionInfo, FlushViceFashionInfo);	//副时装改变
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEClearFashionInfo, ClearFashionInfo);			//时装进阶成功后，清除数据
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEFlushFashionMoney, FlushMoney);				//刷新时装进阶费用
	}

	private void OnAdvanceClick()
	{
		// Nothing is consumed or sent unless every check passes. The request reaches the manager
		// only after the consume step and the player's confirmation.
		if(CheckCorrectly())
		{            
            if (xyjClient.Setting.FashionPropertySwap == 1)
            {
                FashionComsume();  
            }
            else
            {
                FashionComsume();                  
            }
		}
	}

    void FashionComsume()
    {
        // Starts the consume step with the LingQi cost from the manager and passes PropopertyCheck
        // as the callback that continues the chain toward the confirmation window.
        Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.FashionAdvance, Singleton<FashionAdvanceManager>.GetInstance().GetComsumeLingQi(), PropopertyCheck, null, null, false);
    }

    void PropopertyCheck()
    {
        // Accepting runs OnRealAdvance. The cancel callback is null, so cancelling ends the chain
        // without sending anything.
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(T3StringManager.StringManagerParser.instance().GetStaticStringVal("FashionAdvancePropertyTips"), OnRealAdvance, null);  
    }

    void OnRealAdvance()
    {
        Singleton<FashionAdvanceManager>.GetInstance().SendAdvance();
    }

	/// <summary>
	/// Runs the advance checks in a fixed order and returns false at the first one that fails. Some
	/// failures show a message and others return silently. The manager's int.MaxValue and
	/// uint.MaxValue results are treated as "no valid value" and always fail.
	/// </summary>
	private bool CheckCorrectly()
	{
		if (Singleton<FashionAdvanceManager>.GetInstance().GetComsumeLingQi() == int.MaxValue)
		{
			return false;
		}

		//主时装检测
		if(!Singleton<FashionAdvanceManager>.GetInstance().MainFashionFilled)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("PUT_MAINFASHION_FIRST");
			return false;
		}

		//副时装为空
		if(Singleton<FashionAdvanceManager>.GetInstance().ViceFashionSheet == null)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FASHION");
			return false;
		}

		//副时装检测
		if(!Singleton<FashionAdvanceManager>.GetInstance().checkSameSheet())
		{
			return false;
		}

		//时装不存在！
		ItemSheet mainSheet = Singleton<FashionAdvanceManager>.GetInstance().MainFashionSheet;
		if(mainSheet == null)
		{
			return false;
		}
		
		// The bag slot at the manager's ItemIndex must still hold an item; an empty slot fails
		// with NO_FASHION.
		GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, Singleton<FashionAdvanceManager>.GetInstance().ItemIndex);
		if(slot == null)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FASHION");
			return false;
		}

		//材料1相关检测
		ItemSheet materialOne = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(0);
		if(materialOne == null)
		{
			return false;
		}
		// Material 0 is counted by sheet name across bag and equipment (enBagEquip). Materials 1
		// and 2 are counted by sheet in the bag only.
		int otherFashionCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialOne.sheetID.Name, TItemAssemble.enBagEquip);
		uint otherFashionNum = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(0);
		if(otherFashionNum == uint.MaxValue)
		{               
			return false;
		}
		// Comparing an int with a uint promotes both to long, so the count compares correctly. For
		// example, owning 0 when 1 is needed fails with NO_FASHION.
		if(otherFashionCount < otherFashionNum)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("NO_FASHION");
			return false;
		}

		UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
		if(user == null)
		{
			return false;
		}
		int userLevel = (int)user.GetLevelValue();
		int fashionLevel = Singleton<FashionAdvanceManager>.GetInstance().getAdvanceFashionLevel();
		if(fashionLevel == int.MaxValue)
		{
			return false;
		}

		// For example, a level 40 user and a fashion level of 45 insert 45 into the
		// LowerLevelThanFashion format and show it as clause text.
		if(userLevel < fashionLevel)
		{
			mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("LowerLevelThanFashion"),fashionLevel);
			RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(mStrBuilder.ToString());
			return false;
		}

		//材料2检测
		ItemSheet materialTwo = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(1);
		if(materialTwo == null)
		{
			return false;
		}

		uint materialTwoNum = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(1);
		if(materialTwoNum == uint.MaxValue)
		{
			// Message keys name index 1 as MATERIAL_ONE and index 2 as MATERIAL_TWO, matching the
			// it3/it4 slot numbering rather than the material index.
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("MATERIAL_ONE_NUMBER_ERROR");
			return false;
		}

		int materialTwoItemCnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialTwo,TItemAssemble.enBag);
		if(materialTwoItemCnt < materialTwoNum)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("MATERIAL_ONE_NOT_ENOUGH");
			return false;
		}

		//材料3检测
		ItemSheet materialThree = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(2);
		if(materialThree == null)
		{
			return false;
		}

		uint materialThreeNum = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(2);
		if(materialThreeNum == uint.MaxValue)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("MATERIAL_TWO_NUMBER_ERROR");
			return false;
		}

		int materialThreeItemCnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialThree,TItemAssemble.enBag);
		if(materialThreeItemCnt < materialThreeNum)
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("MATERIAL_TWO_NOT_ENOUGH");
			return false;
		}
		//全部检测完成返回
		return true;
	}

	/// <summary>
	/// Redraws both cost labels from the main fashion's sheet. When no main fashion is set, it
	/// returns and the labels keep their previous text until ClearPanelInfo empties them.
	/// </summary>
	private void OnAdvancedInfoChanged(ClientEvent eve)
	{
		ItemSheet mainFashion = Singleton<FashionAdvanceManager>.GetInstance().MainFashionSheet;
		if(mainFashion == null)
		{
			return;
		}

		//灵气检测
		int ownLingqi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
		// For example, a cost of 500 with 300 owned gives false, which is passed to
		// DrawStrWithEnable along with the formatted text.
		bool lingEnable = mainFashion.FashionComsumeLingQi <= ownLingqi;
		if(mLingQiSpendLabel != null)
		{
			mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat("{0}{1}",mainFashion.FashionComsumeLingQi.ToString(),"<I=1,30,30>#item_1:zhenqi</I>");
			string str = mStrBuilder.ToString();
			ClientCommon.DrawStrWithEnable(ref str,lingEnable);
			mLingQiSpendLabel.text = str;
		}

		//金钱检测
		bool moneyEnable = Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY,mainFashion.FashionComsumeMoney);
		if(mMoneySpendLabel != null)
		{
			mStrBuilder.Length = 0;
			// The shown amount is the sheet's money cost plus the manager's LegacyCost; for
			// example, 1000 plus 200 displays 1200.
			int finalcost = mainFashion.FashionComsumeMoney + Singleton<FashionAdvanceManager>.GetInstance().LegacyCost;
			mStrBuilder.AppendFormat("{0}{1}",finalcost.ToString(),"<I=1,30,30>#item_1:tongqian</I>");
			string str = mStrBuilder.ToString();
			ClientCommon.DrawStrWithEnable(ref str,moneyEnable);
			mMoneySpendLabel.text = str;
		}

		// Resources changed, so the button emphasis is evaluated again.
		PlayBtnEffect();

	}

	/// <summary>
	/// Mirrors CheckCorrectly step for step without messages. When a rule changes in one, change
	/// the other, or the emphasized button will disagree with what a click does.
	/// </summary>
	private bool CheckFashionAdvance()
	{
		//检测可不可以按钮处于点击状态
		if (Singleton<FashionAdvanceManager>.GetInstance().GetComsumeLingQi() == int.MaxValue)
		{
			return false;
		}
		//主时装检测
		if(!Singleton<FashionAdvanceManager>.GetInstance().MainFashionFilled)
		{
			return false;
		}

		//副时装为空
		if(Singleton<FashionAdvanceManager>.GetInstance().ViceFashionSheet == null)
		{
			return false;
		}

		//副时装检测
		if(!Singleton<FashionAdvanceManager>.GetInstance().checkSameSheet())
		{
			return false;
		}

		//时装不存在！
		ItemSheet mainSheet = Singleton<FashionAdvanceManager>.GetInstance().MainFashionSheet;
		if(mainSheet == null)
		{
			return false;
		}
		
		GameItemSlot slot = Singleton<PlayerInvManager>.GetInstance().GetItem(TInventory.enBag, Singleton<FashionAdvanceManager>.GetInstance().ItemIndex);
		if(slot == null)
		{
			return false;
		}

		//材料1相关检测
		ItemSheet materialOne = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(0);
		if(materialOne == null)
		{
			return false;
		}
		int otherFashionCount = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialOne.sheetID.Name,TItemAssemble.enBagEquip);
		uint otherFashionNum = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(0);
		if(otherFashionNum == uint.MaxValue)
		{
			return false;
		}
		if(otherFashionCount < otherFashionNum)
		{
			return false;
		}

		UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
		if(user == null)
		{
			return false;
		}
		int userLevel = (int)user.GetLevelValue();
		int fashionLevel = Singleton<FashionAdvanceManager>.GetInstance().getAdvanceFashionLevel();
		if(fashionLevel == int.MaxValue)
		{
			return false;
		}

		if(userLevel < fashionLevel)
		{
			return false;
		}

		//材料2检测
		ItemSheet materialTwo = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(1);
		if(materialTwo == null)
		{
			return false;
		}

		uint materialTwoNum = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(1);
		if(materialTwoNum == uint.MaxValue)
		{
			return false;
		}

		int materialTwoItemCnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialTwo,TItemAssemble.enBag);
		if(materialTwoItemCnt < materialTwoNum)
		{
			return false;
		}

		//材料3检测
		ItemSheet materialThree = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(2);
		if(materialThree == null)
		{
			return false;
		}

		uint materialThreeNum = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(2);
		if(materialThreeNum == uint.MaxValue)
		{
			return false;
		}

		int materialThreeItemCnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialThree,TItemAssemble.enBag);
		if(materialThreeItemCnt < materialThreeNum)
		{
			return false;
		}
		//全部检测完成返回
		return true;
	}

	void OnCloseClick()
	{
		// Passes false to ShowWindow for the named window to hide it.
		GameUIManager.instance.ShowWindow("PSJ_ShizhuangJJ", false, null, null);
	}

    void OnSelectMainFashionClick()
    {
        ShowSelectionPanel(Common.FashioAdvanceMode.MainFashion);                
    }

    void OnSelectViceFashionClick()
    {
        ShowSelectionPanel(Common.FashioAdvanceMode.ViceFashion);                
    }

    void ShowSelectionPanel(Common.FashioAdvanceMode mode)
    {
        // Builds a sorted list of bag items that pass the fashion filter and opens the common
        // selector on it. Both the main and vice slots use the same OnMainFashSelectd callback.
        var formulaFilter = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Fashion);                
        List<TInvLocation> filterItems = Singleton<PlayerInvManager>.GetInstance().GetSortedList(formulaFilter, TItemAssemble.enBag, null);
        Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon,
            filterItems,OnMainFashSelectd,1,true);
        // FashionMode records which slot the coming pick is for, since the selector callback does
        // not carry it.
        Singleton<FashionAdvanceManager>.GetInstance().FashionMode = mode;
    }

	public void OnMainFashSelectd(TInvLocation invLoc)
	{
		// A null location is ignored, and no event is raised.
		if (invLoc == null)
		{
			return;
		}
		// AddEvent may return null, in which case the location is not attached to any event.
		ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEClickFashionItem);
		if (eve != null)
		{
			eve.AddParameter(invLoc);
		}
	}

    public override void OnShow(object showParam = null)
    {
        // Stops any effect or sound left over from an earlier successful advance so it does not
        // continue when the panel reopens.
        if (null != mSuccessEffect)
        {
            mSuccessEffect.Stop(true);
        }

        if (mSuccessAudio != null)
        {
            mSuccessAudio.Stop();
        }                
    }

	void OnShowTipClickOne()
	{
		ItemSheet sheetData = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(1);
		if(sheetData != null)
		{
			//显示
			string str = sheetData.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
			Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(str, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
		}
	}

	void OnShowTipClickTwo()
	{
		ItemSheet sheetData = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(2);
		if(sheetData != null)
		{
			//显示
			string str = sheetData.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
			Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(str, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
		}
	}

	public override void OnClose()
	{
		// Empties the panel and resets the manager, so reopening starts with nothing selected.
		ClearPanelInfo();
	}

	/// <summary>
	/// Detaches button handlers, clears the item widgets and unregisters all six event handlers
	/// added in Awake, so events no longer reach this panel after removal.
	/// </summary>
	public override void OnRemove()
	{
		if(mLingQiSpendLabel != null)
		{
			mLingQiSpendLabel = null;
		}
		if(mMoneySpendLabel != null)
		{
			mMoneySpendLabel = null;
		}
		if(mAdvanceBtn != null)
		{
			mAdvanceBtn.OnButtonClick = null;
			mAdvanceBtn = null;
		}
		if(mPreLookIcon != null)
		{
			mPreLookIcon.Clear();
		}
		if(mMainFashionIcon != null)
		{
			mMainFashionIcon.Clear();
		}
		if(mViceFashionIcon != null)
		{
			mViceFashionIcon.Clear();
		}
		if(mSelectMainFashionBtn != null)
		{
			mSelectMainFashionBtn.OnButtonClick = null;
			mSelectMainFashionBtn = null;
		}
		if(mItemOne != null)
		{
			mItemOne.Clear();
			mItemOne = null;
		}

		if(mItemTwo != null)
		{
			mItemTwo.Clear();
			mItemTwo = null;
		}
        //移除注册事件
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushMainFashionInfo,FlushFashionInfo);		//刷新事件
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEMoneyChanged,OnAdvancedInfoChanged);			//金钱数值改变
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GERichesChanged, OnAdvancedInfoChanged);			//消耗的灵气改变
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushViceFashionInfo, FlushViceFashionInfo);	//副时装改变
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEClearFashionInfo, ClearFashionInfo);			//时装进阶成功后，清除数据
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEFlushFashionMoney, FlushMoney);				//刷新时装进阶费用
	}

	private void ClearFashionInfo(ClientEvent eve)
	{
        if (null != mSuccessEffect)
        {
            // Stop before Play restarts the effect and sound from the beginning even if they are
            // still running, then the panel and manager are cleared.
            mSuccessEffect.Stop(true);
            mSuccessEffect.Play(true);
        }

        if (mSuccessAudio != null)
        {
            mSuccessAudio.Stop();
            mSuccessAudio.Play();
        }

		ClearPanelInfo();
	}

	/// <summary>
	/// Only the vice icon and the button emphasis change. With no vice sheet in the manager, both
	/// stay as they were.
	/// </summary>
	private void FlushViceFashionInfo(ClientEvent eve)
	{
		//副时装展示
		ItemSheet sheetV = Singleton<FashionAdvanceManager>.GetInstance().ViceFashionSheet;
		if(sheetV == null)
		{
			return;
		}

		if(mViceFashionIcon != null)
		{
			mViceFashionIcon.SetSheet(sheetV);
		}

		//按钮发光设置
		PlayBtnEffect();
	}

	/// <summary>
	/// Redraws the main icon, preview, both material slots and the LingQi label in that order. Each
	/// early return leaves every later part untouched, for example a missing preview skips the
	/// materials, the LingQi label and PlayBtnEffect. The money label is not drawn here; FlushMoney
	/// handles it.
	/// </summary>
	private void FlushFashionInfo(ClientEvent eve)
	{
		//主时装图标
		ItemSheet sheet = Singleton<FashionAdvanceManager>.GetInstance().MainFashionSheet;
		if(sheet == null)
		{
			return;
		}
		if(mMainFashionIcon != null)
		{
			mMainFashionIcon.SetSheet(sheet);
		}

		//预览图标
		ItemSheet previewSheet = Singleton<FashionAdvanceManager>.GetInstance().AdvanceFashionSheet;
		if(previewSheet == null)
		{
			//进阶后的预览为空
			return;
		}
		if(previewSheet != null && mPreLookIcon != null)
		{
			mPreLookIcon.SetSheet(previewSheet);
		}

		//显示材料一
		ItemSheet itemOne = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(1);
		if(itemOne == null)
		{
			return;
		}
		if(mItemOne != null)
		{
			uint num = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(1);
            if (num == uint.MaxValue)
            {
                return;
            }
			int cnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemOne, TItemAssemble.enBag);
			// Passes the owned count and the required count to the slot, for example 3 owned of 5
			// required. The uint requirement is cast to int.
			mItemOne.SetSheet(itemOne, cnt, (int)num);
		}

		//显示材料二
		ItemSheet itemTwo = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialSheet(2);
		if(itemTwo == null)
		{
			return;
		}
		if(mItemTwo != null)
		{
			uint num = Singleton<FashionAdvanceManager>.GetInstance().GetMaterialNumber(2);
            if (num == uint.MaxValue)
            {
                return;
            }
			int cnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(itemTwo,TItemAssemble.enBag);
			mItemTwo.SetSheet(itemTwo, cnt, (int)num);
		}

        // The user is fetched only as a guard; a missing user stops the refresh before the LingQi
        // label.
        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user == null)
        {
            return;
        }

		//灵气检测
		int ownLingqi = Singleton<Riches>.GetInstance().GetRiches(TRichesType.LingQi);
		// Same LingQi label rule as in OnAdvancedInfoChanged, using the main fashion's cost
		// against the owned LingQi.
		bool lingEnable = sheet.FashionComsumeLingQi <= ownLingqi;
		if(mLingQiSpendLabel != null)
		{
			mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat("{0}{1}",sheet.FashionComsumeLingQi.ToString(),"<I=1,30,30>#item_1:zhenqi</I>");
			string str = mStrBuilder.ToString();
			ClientCommon.DrawStrWithEnable(ref str,lingEnable);
			mLingQiSpendLabel.text = str;
		}

		PlayBtnEffect();
	}

	void PlayBtnEffect()
	{
		// Emphasis follows CheckFashionAdvance, so the button glows only when a click would pass
		// every check.
		if(mAdvanceBtn != null && CheckFashionAdvance())
		{
			mAdvanceBtn.EnableEmphasize();
		}
		else
		{
			mAdvanceBtn.CancelEmphasize();
		}
	}

	/// <summary>
	/// Redraws only the money label, using the same cost-plus-LegacyCost figure, then re-evaluates
	/// the button emphasis.
	/// </summary>
	void FlushMoney(ClientEvent eve)
	{
		ItemSheet mainFashion = Singleton<FashionAdvanceManager>.GetInstance().MainFashionSheet;
		if(mainFashion == null)
		{
			return;
		}
		bool moneyEnable = Singleton<MoneyManger>.GetInstance().CanAfford(T3MoneyType.UNBOUND_MONEY,mainFashion.FashionComsumeMoney);
		if(mMoneySpendLabel != null)
		{
			mStrBuilder.Length = 0;
			int finalcost = mainFashion.FashionComsumeMoney + Singleton<FashionAdvanceManager>.GetInstance().LegacyCost;
			mStrBuilder.AppendFormat("{0}{1}",finalcost.ToString(),"<I=1,30,30>#item_1:tongqian</I>");
			string str = mStrBuilder.ToString();
			ClientCommon.DrawStrWithEnable(ref str,moneyEnable);
			mMoneySpendLabel.text = str;
		}

		PlayBtnEffect();
	}

	/// <summary>
	/// Empties both labels and every item widget and drops the button emphasis.
	/// </summary>
	void ClearPanelInfo()
	{
		if(mLingQiSpendLabel != null)
		{
			mLingQiSpendLabel.text = string.Empty;
		}

		if(mMoneySpendLabel != null)
		{
			mMoneySpendLabel.text = string.Empty;
		}
		if(mPreLookIcon != null)
		{
			mPreLookIcon.Clear();
		}
		if(mMainFashionIcon != null)
		{
			mMainFashionIcon.Clear();
		}
		if(mViceFashionIcon != null)
		{
			mViceFashionIcon.Clear();
		}
		if(mItemOne != null)
		{
			mItemOne.Clear();
		}

		if(mItemTwo != null)
		{
			mItemTwo.Clear();
		}

		if(mAdvanceBtn != null)
		{
			mAdvanceBtn.CancelEmphasize();
		}

		// Resets the manager last, so the next flush events start from empty picks.
		Singleton<FashionAdvanceManager>.GetInstance().ResetInfo();
	}
}

/*
 * Drives the equipment soul-infusion screen: it holds the server's infusion info for one item,
 * keeps a selected ball index, and pushes both into a row of ball widgets and a VitalizePanelPc
 * detail panel. Data arrives through OnVitaInfoResponse or OnVitalizeResponse, which store the
 * info, refresh the widgets and panel, and then re-pick a default ball. Clicks on balls, on the
 * item slot and on the infuse button flow back into SelectBall, an item picker and WantVitalize.
 * Item equip and slot-update events registered in Awake keep the shown item in step, and OnRemove
 * must unregister them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZentaRix;
using FenteDex;
using T3MsgHandle;

public class VitalizeInvPc : GameUIPanelBase
{
	
	/// <summary>
	/// Set in Awake and cleared in OnRemove, so it is null before the panel wakes and after it is
	/// removed.
	/// </summary>
	private static VitalizeInvPc _Instance;
	public static VitalizeInvPc Instance
	{
		get
		{
			return _Instance;
		}
	}
	
	/// <summary>
	/// Number of ball widgets built in Awake; it falls back to 0 when no client setting exists,
	/// which leaves every ball and line array empty.
	/// </summary>
	public static int VitalizeUIBallCount
	{
		get
		{
			if (xyjClient.Setting != null)
			{
				return xyjClient.Setting.VitalizeBallCount;
			}
			return 0;
		}
	}
	private ItemSoulBallPc[] mItemSoulBalls;
	private GameObject mVitalizeObj;

	private VitalizePanelPc mMainPanel;
	
	private GameObject mLineTemplate;
	private GameObject mLineParent;
	
	/// <summary>
	/// Last infusion info received from the server; null means no item is loaded and the panel
	/// shows empty fields.
	/// </summary>
	private PBMsgVitaInfo mPBVitaInfo;
	
	/// <summary>
	/// Index into mPBVitaInfo.ball_info, or -1 when nothing is selected.
	/// </summary>
	private int mCurSelectedBallIndex;
	
	private INVENTORY.TInvLocation currentInv;
	#region Functions
	/// <summary>
	/// Only balls in the calming, root or reset-after-full states can be selected, both by a click
	/// and by the default pick.
	/// </summary>
	private bool IsBallSelectable(PBMsgVitBall ball)
	{
		if (ball == null)
		{
			return false;
		}
		if (ball.state == (int)TVitState.enVitCalming
		|| ball.state == (int)TVitState.enVitRoot
		|| ball.state == (int)TVitState.enVitResetAfterFull
		)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Picks which ball to select after a refresh: the next ball if it is calming, otherwise the
	/// current ball if it is still selectable, otherwise the scan below. For example, with the
	/// current index 2 and ball 3 calming it returns 3; if ball 3 is not calming but ball 2 is
	/// root, it keeps 2.
	/// </summary>
	private bool GetDefaultBall(ref int index, ref PBMsgVitBall pbBall)
	{
		index = -1;
		pbBall = null;
		if (mPBVitaInfo == null)
		{
			return false;
		}
		List<PBMsgVitBall> list = mPBVitaInfo.ball_info;
		if (list == null)
		{
			return false;
		}
		if (mCurSelectedBallIndex != -1)
		{
			int nextIndex = mCurSelectedBallIndex + 1;
			if (nextIndex < list.Count)
			{
				PBMsgVitBall nextBall = list[nextIndex];
				if (nextBall != null && nextBall.state == ((int)TVitState.enVitCalming))
				{
					pbBall = nextBall;
					index = nextIndex;
					return true;
				}
			}
			if (mCurSelectedBallIndex < list.Count)
			{
				PBMsgVitBall curBall = list[mCurSelectedBallIndex];
				if (IsBallSelectable(curBall))
				{
					pbBall = curBall;
					index = mCurSelectedBallIndex;
					return true;
				}
			}
		}
		// The scan does not stop at the first match, so when several balls qualify the last
		// selectable one is returned.
		bool got = false;
		for (int ballIndex = 0; ballIndex < list.Count; ballIndex++)
		{
			PBMsgVitBall ball = list[ballIndex];
			if (ball == null)
			{
				continue;
			}
			if (!IsBallSelectable(ball))
			{
				continue;
			}
			pbBall = ball;
			index = ballIndex;
			got = true;
		}
		return got;
	}
	private void SelectDefaultBall()
	{
		int index = -1;
		PBMsgVitBall pbBall = null;
		if (!GetDefaultBall(ref index, ref pbBall))
		{
			// With nothing selectable the selection is cleared and the panel's price and ratio
			// fields are emptied.
			mCurSelectedBallIndex = -1;
			if (mMainPanel != null)
			{
				mMainPanel.OnSelectedSoulChanged(null);
			}
			return;
		}
		SelectBall(index);
	}
	/// <summary>
	/// Out-of-range, null or unselectable indexes are ignored and leave the previous selection in
	/// place.
	/// </summary>
	private void SelectBall(int index)
	{
		if (index < 0)
		{
			return;
		}
		if (mPBVitaInfo == null)
		{
			return;
		}
		List<PBMsgVitBall> ballList = mPBVitaInfo.ball_info;
		if (ballList == null)
		{
			return;
		}
		if (index >= ballList.Count)
		{
			return;
		}
		PBMsgVitBall pbBall = ballList[index];
		if (pbBall == null)
		{
			return;
		}
		if (!IsBallSelectable(pbBall))
		{
			return;
		}
		
		mCurSelectedBallIndex = index;
		if (mMainPanel != null)
		{
			mMainPanel.OnSelectedSoulChanged(pbBall);
		}
		if (mItemSoulBalls != null)
		{
			for (int ballIndex = 0; ballIndex < mItemSoulBalls.Length; ballIndex++)
			{
				ItemSoulBallPc ball = mItemSoulBalls[ballIndex];
				if (ball == null)
				{
					continue;
				}
				// Only the widget at the new index is highlighted, and all others are cleared.
				bool sel = (ballIndex == mCurSelectedBallIndex);
				ball.SetSelected(sel);
			}
		}
	}
	private PBMsgVitBall GetSelectedBall()
	{
		if (mPBVitaInfo == null || mPBVitaInfo.ball_info == null)
		{
			return null;
		}
		if (mCurSelectedBallIndex < 0 || mCurSelectedBallIndex >= mPBVitaInfo.ball_info.Count)
		{
			return null;
		}
		PBMsgVitBall pbBall = mPBVitaInfo.ball_info[mCurSelectedBallIndex];
		return pbBall;
	}
	
	private void FlushVitalzieInfo()
	{
		FlushBalls();
		FlushMainPanel();
	}
	
	private void FlushMainPanel()
	{
		if (mMainPanel == null)
		{
			return;
		}
		mMainPanel.OnVitaInfoChanged(mPBVitaInfo);
	}
	
	/// <summary>
	/// The widget count comes from the setting and the server list may be shorter; widgets past the
	/// end of the list receive a null ball.
	/// </summary>
	private void FlushBalls()
	{
		if (mItemSoulBalls == null)
		{
			return;
		}
		int ballCount = mItemSoulBalls.Length;
		List<PBMsgVitBall> list = null;
		if (mPBVitaInfo != null)
		{
			list = mPBVitaInfo.ball_info;
		}
		int uiBallCount = list == null ? 0 : list.Count;
		
		for (int index = 0; index < ballCount; index++)
		{
			ItemSoulBallPc ball = mItemSoulBalls[index];
			if (ball == null)
			{
				continue;
			}
			PBMsgVitBall pbBall = null;
			if (index < uiBallCount)
			{
				pbBall = list[index];
			}
			
			bool isSelected = (mCurSelectedBallIndex == index);
			ball.FlushBallUsingItemSoul(pbBall, isSelected);
		}
	}
	#endregion
	public void OnHiding()
	{
		// Hiding this screen also hides the equip strengthen window, mirroring OnDisplaying.
		GameUIManager.instance.ShowWindow("PES_EquipStrengthen", false, null, null);
		if (mVitalizeObj != null)
		{
				mVitalizeObj.SetActive(false);
		}
	}
	public void OnDisplaying()
    {
		//引导
        if (FenteDex.Singleton<UIUseFlag>.GetInstance().IsGuideUsed(GuideType.DaZhaoBegin))
        {
            T3MsgHandle.MsgDebug.setGuide_Use(GuideType.DaZhaoBegin);
            FenteDex.Singleton<StoryGuideManager>.GetInstance().ShowStoryGuideWindow(Common.StoryGuideKey.zhu_ling);
            // The 15 passed here is the flag value this call records after the guide is shown.
            FenteDex.Singleton<UIUseFlag>.GetInstance().setGuideUse(15);
        }
		GameUIManager.instance.ShowWindow("PES_EquipStrengthen", true, null, null);
		if (mVitalizeObj == null)
		{
			return;
		}
		mVitalizeObj.SetActive(true);
		
		FlushBalls();
		if (mMainPanel != null)
		{
			mMainPanel.OnDisPlaying();
		}
    }
    void Awake()
    {
		_Instance = this;
		mPBVitaInfo = null;
		mCurSelectedBallIndex = -1;
        // Every later lookup hangs off the "zl" child, so without it no balls, lines or main panel
        // are built.
        GameObject tempObj = ObjectCommon.GetChild(gameObject, "Anchor/Window");
		mVitalizeObj = ObjectCommon.GetChild(tempObj, "zl");
		if (mVitalizeObj == null)
		{
			return;
		}
		mLineTemplate = ObjectCommon.GetChild(mVitalizeObj, "sv/ExUIGrid/it0/line");
		if (mLineTemplate != null)
		{
			UISlicedSprite iconSlice = mLineTemplate.GetComponent(typeof(UISlicedSprite)) as UISlicedSprite;
			
			if (iconSlice != null)
			{
				// The template's pivot is centred and it is hidden before cloning, so each clone
				// starts centred and inactive.
				iconSlice.pivot = UIWidget.Pivot.Center;
			}
			mLineTemplate.SetActive(false);
		}
		GameObject[] lines = new GameObject[VitalizeUIBallCount];
		
		if (mLineTemplate != null)
		{
			mLineParent = ObjectCommon.GetChild(mVitalizeObj, "sv/ExUIGrid/it0");
			if (mLineParent != null)
			{
				for (int lineIndex = 0; lineIndex < VitalizeUIBallCount; lineIndex++)
				{
					GameObject line = (GameObject)(Instantiate(mLineTemplate)); 
					line.name = "line" + lineIndex;
					line.transform.parent = mLineParent.transform;
					line.transform.localPosition = Vector3.zero;
					line.transform.localScale = new Vector3(1, 1, 1);
					line.SetActive(false);
					lines[lineIndex] = line;
				}
			}
		}
		mItemSoulBalls = new ItemSoulBallPc[VitalizeUIBallCount];
		GameObject curObj;
		for (int ballIndex = 0; ballIndex < VitalizeUIBallCount; ballIndex++)
		{
            // Ball i binds to the child named i+1, and lastObj is the child named i, the previous
            // ball. For example, ball 2 uses child "3" and links its line to child "2".
            GameObject lastObj = ObjectCommon.GetChild(mVitalizeObj, string.Format("sv/ExUIGrid/it0/{0}",ballIndex));
            curObj = ObjectCommon.GetChild(mVitalizeObj, string.Format("sv/ExUIGrid/it0/{0}", (ballIndex + 1).ToString()));
			
			mItemSoulBalls[ballIndex] = new ItemSoulBallPc();
			mItemSoulBalls[ballIndex].Init(curObj, ballIndex, OnBallClicked);
			// Ball 0 has no predecessor, so it gets no connecting line, and a missing template
			// leaves every line null.
			if (lines[ballIndex] != null && ballIndex > 0)
			{
				mItemSoulBalls[ballIndex].InitConnectLine(lines[ballIndex], lastObj);
			}
		}
		if (mVitalizeObj != null)
		{
			mMainPanel = new VitalizePanelPc();
			curObj = ObjectCommon.GetChild(mVitalizeObj, "zl/in");
			if (curObj != null)
			{
				mMainPanel.Init(curObj, OnItemClicked);
			}
		}
		// These two handlers must stay paired with the removals in OnRemove.
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.enGEItemSlotUpdate, OnItemUpdate);
		
	}
	
	/// <summary>
	/// 铸灵界面打开时拉取一次铸灵消息
	/// </summary>
	private void PushPreItem()
	{
		// Asks the server for infusion info only when the polish screen's pending item exists and
		// is equipment, and the reply arrives later in OnVitaInfoResponse.
		INVENTORY.TInvLocation prePolishItemInv = UIPolishPcEx.GetNewPrePolishUnit().GetTInvLocation();
		if (prePolishItemInv == null)
		{
			return;
		}
		GameItemSlot prePolishItem = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(prePolishItemInv);
		if (prePolishItem == null || prePolishItem.GetSheet() == null)
		{
			return;
		}
		if (!ItemTypeSupport.IsEquipment(prePolishItem.GetSheet().m_ItemType))
		{
			return;
		}
		MsgItem.SendVitaInfo(prePolishItemInv);
		
	}
	public override void OnShow(object showParam = null)
	{
		// The order matters: the widgets are refreshed and a default ball chosen from any info
		// already held before a fresh request is sent.
		GameUIManager.instance.AutoHideWindow("PEP_EquipPolish", "PES_EquipStrengthen");
		FlushVitalzieInfo();
		SelectDefaultBall();
		PushPreItem();
	}
	public override void OnClose()
	{
		// Clearing the state here makes a reopened screen start empty until a new info response
		// arrives.
		mCurSelectedBallIndex = -1;
		mPBVitaInfo = null;
		currentInv = null;
	}
	public override void OnRemove()
	{
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemEquip, OnItemEquipEvent);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.enGEItemSlotUpdate, OnItemUpdate);
		_Instance = null;
		currentInv = null;
		if (mMainPanel != null)
		{
			mMainPanel.Release();
		}
	}
	void Update()
	{
		
	}
	
	public void WantVitalize()
	{
		PBMsgVitBall pbBall = GetSelectedBall();
		if (pbBall == null)
		{
			return;
		}
		// The consume function is offset from tc_vitalize_begin by the selected index, so ball 3
		// uses tc_vitalize_begin + 3, and the price checked is the ball's cost_lq.
		int price = pbBall.cost_lq;
		TConsumeFunction func = (TConsumeFunction)((int)(TConsumeFunction.tc_vitalize_begin) + mCurSelectedBallIndex);
		FenteDex.Singleton<VItemManager>.GetInstance().WantConsume(func, price, SendVitalize);
	}
	/// <summary>
	/// Runs as the consume callback and reads the selection again when it runs, so it sends the
	/// slot of whichever ball is selected at that moment.
	/// </summary>
	private void SendVitalize()
	{
		if (mPBVitaInfo == null || mPBVitaInfo.item_slot == null)
		{
			return;
		}
		INVENTORY.TInvLocation tInv = new INVENTORY.TInvLocation((INVENTORY.TInventory)mPBVitaInfo.item_slot.inv_type, mPBVitaInfo.item_slot.slot);
		PBMsgVitBall pbBall = GetSelectedBall();
		if (pbBall == null)
		{
			return;
		}
		MsgItem.SendVitalize(tInv, pbBall.slot);
	}
	
	private void PlayBallEffect(int slot)
	{
		if (mItemSoulBalls == null)
		{
			return;
		}
		if (slot < 0 || slot >= mItemSoulBalls.Length)
		{
			return;
		}
		ItemSoulBallPc ball = mItemSoulBalls[slot];
		if (ball == null)
		{
			return;
		}
		ball.PlayEffect();
	}
	/// <summary>
	/// A hit that leaves the infused ball in the reset-after-full state counts as full and gets its
	/// own message.
	/// </summary>
	private bool IsPerfectBall(PBMsgVitResponse pbResponse)
	{
		if (pbResponse == null)
		{
			return false;
		}
		int slot = pbResponse.vit_slot;
		PBMsgVitaInfo pbVitaInfo = pbResponse.vita_info;
		if (pbVitaInfo == null)
		{
			return false;
		}
		List<PBMsgVitBall> pbBallList = pbVitaInfo.ball_info;
		if (pbBallList == null)
		{
			return false;
		}
		if (slot < 0 || slot >= pbBallList.Count)
		{
			return false;
		}
		PBMsgVitBall pbBall = pbBallList[slot];
		if (pbBall == null)
		{
			return false;
		}
		if (pbBall.state == (int)TVitState.enVitResetAfterFull)
		{
			return true;
		}
		return false;
	}
	private void VitalEffect(PBMsgVitResponse pbResponse)
	{
		if (pbResponse == null)
		{
			return;
		}
		// A ret_code of 1 means the request was accepted, and any other code is shown as a message
		// key. A ration_hit other than 1 means the roll failed, so no effect plays.
		if (pbResponse.ret_code != 1)
		{
			FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage (pbResponse.ret_code.ToString());
			return;
		}
		if (pbResponse.ration_hit != 1)
		{
			FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage ("VITALIZE_FAILED");
			return;
		}
		if (IsPerfectBall(pbResponse))
		{
			FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage ("VITALIZE_SOUL_FULL");
		}
		else
		{
			FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage ("VITALIZE_SUCCESS");
		}
		if (mMainPanel != null)
		{
			mMainPanel.PlayEffect();
		}
		int slot = pbResponse.vit_slot;
		
		PlayBallEffect(slot);
	}
	public void OnVitalizeResponse(PBMsgVitResponse pbResponse)
	{
		if (pbResponse == null)
		{
			return;
		}
		// Messages and effects run before the ret_code check, so errors are still reported. The
		// stored info is replaced whenever ret_code is 1, even when the roll missed.
		VitalEffect(pbResponse);
		
		if (pbResponse.ret_code != 1)
		{
			return;
		}
		mPBVitaInfo = pbResponse.vita_info;
		FlushVitalzieInfo();
		SelectDefaultBall();
	}
	public void OnVitaInfoResponse(PBMsgVitInfoResponse pbResponse)
	{
		if (pbResponse == null)
		{
			return;
		}
		if (pbResponse.ret_code != 1)
		{
			return;
		}
		mPBVitaInfo = pbResponse.vita_info;
		FlushVitalzieInfo();
		SelectDefaultBall();
		
		// Hands the loaded item's location to the polish screen's pending unit so both screens
		// refer to the same item.
		INVENTORY.TInvLocation tInvLoc = new INVENTORY.TInvLocation(mPBVitaInfo.item_slot);
		UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(tInvLoc, PolishViewType.Count);
		
	}
	public delegate void HandleBallClicked (int index);
	private void OnBallClicked(int index)
	{
		SelectBall(index);
	}
	
	private void OnItemClicked (UIGameItemEx2 currentSelect)
	{
		// Opens a single-item picker over bag equipment filtered for infusion, and the chosen item
		// goes to HandleOnItemSelect.
		PlayerInvManager.CItemFilterParam fiterParam = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.Vitalize);
		List<INVENTORY.TInvLocation> itemList = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetSortedList(fiterParam, TItemAssemble.enBagEquip);
		FenteDex.Singleton<ItemSelectManager>.GetInstance().ShowItemSelect(ItemSelectManager.TSelectUIType.enCommon, itemList, HandleOnItemSelect, 1, true);
		
	}
	
	private void HandleOnItemSelect(INVENTORY.TInvLocation tInvLoc)
	{
		if (tInvLoc == null)
		{
			return;
		}
		// The chosen location is stored so OnItemEquipEvent can tell when this item is moved into
		// equipment.
		currentInv = tInvLoc;
		T3MsgHandle.MsgItem.SendVitaInfo(tInvLoc);
		
	}
	
	private void OnItemUpdate(ClientEvent eve)
	{
		if (mMainPanel == null)
		{
			return;
		}
		if (mPBVitaInfo == null || mPBVitaInfo.item_slot == null)
		{
			return;
		}
		INVENTORY.TInvLocation info = new INVENTORY.TInvLocation(mPBVitaInfo.item_slot);
		if (eve == null || eve.GetParametersCout() < 1)
		{
			return;
		}
		INVENTORY.TInvLocation tInvLoc = null;
		eve.GetParameter<INVENTORY.TInvLocation>(ref tInvLoc, 0);
		if (tInvLoc == null)
		{
			return;
		}
		// Only a slot update for the item currently loaded refreshes the panel's item display.
		if (!info.IsEqual(tInvLoc))
		{
			return;
		}
		mMainPanel.FlushItem(info);
	}
	/// <summary>
	/// 铸灵界面打开时，装备打造界面穿戴物品后，如果打造界面铸灵物品不为空，则清除原本生成的铸灵界面
	/// </summary>
	private void OnItemEquipEvent(ClientEvent eve)
	{
		if (eve == null)
		{
			return;
		}
		PBMsgItemMoveInform item_move = eve.GetParameter<PBMsgItemMoveInform>(0);
		if (item_move == null || item_move.src_item == null || item_move.dsc_item == null)
		{
			return;
		}
		
		// The source slot is treated as a bag slot, and the comparison below checks only the slot
		// number, not the inventory type.
		INVENTORY.TInvLocation roir = new INVENTORY.TInvLocation(INVENTORY.TInventory.enBag, item_move.src_item.slot);
		INVENTORY.TInvLocation tior = new INVENTORY.TInvLocation(INVENTORY.TInventory.enEquipment, item_move.dsc_item.slot);
		
		if (roir == null || tior == null || currentInv == null)
		{
			return;
		}
		if (roir.Slot == currentInv.Slot)
		{
			// Dropping the info and the stored location empties the panel and clears the selection
			// through the refresh that follows.
			mPBVitaInfo = null;
			currentInv = null;
			FlushVitalzieInfo();
			SelectDefaultBall();
		}
	}
}

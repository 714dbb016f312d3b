/*
 * Panel that combines items using a designer item. The designer is chosen either from a static
 * location preset before showing or from a selection list. Its sheet name selects a CombineInfo.
 * Flush then redraws the target, the designer, up to three materials and the cost, and starts an
 * effect when the inventory holds enough material. The compose button sends a request. The
 * response event either plays success feedback and clears the panel, or shows a message code.
 * Awake registers that event handler and OnRemove unregisters it and releases the widgets.
 */
using System;
using System.Collections.Generic;
using Common;
using ZentaRix;
using FenteDex;
using T3Sheets;
using UnityEngine;

public class UIPropCompose : GameUIPanelBase
{
	/// <summary>
	/// Only the first three materials get slots, but PlayCanCombine checks every entry in
	/// MaterialInfoList.
	/// </summary>
	private const int MaterialCountMax = 3;
	/// <summary>
	/// Static so a caller can set it before the panel shows; it persists until Clear resets it.
	/// </summary>
	private static INVENTORY.TInvLocation preInv = null;

	public static void SetPreInvLocation(INVENTORY.TInvLocation tInvLoc)
	{
		preInv = tInvLoc;
	}

	private int mItemSeqID = -1;
	private INVENTORY.TInvLocation mDesignerInv;
	private CombineInfo mCurCombineInfo;
	private GameObject window;
	private GameObject mParentObj;

	private UIGameItemEx2 mDesignerItem;
	private UIGameItemEx2 mTargetItem;
	private ExUIButton mBtnClose;
	private ExUIButton mBtnCompose;
	private ExUIRichLabel mLabelCostPrice;

	private UILabel mDesignerItemName;
	private UILabel mTargetItemName;

	private UIGameItemEx2[] mMaterialItems = new UIGameItemEx2[MaterialCountMax];
	private UILabel[] mMatItemNames = new UILabel[MaterialCountMax];

	private ParticleSystem mSuccessEffect;
	private ParticleSystem mCanComposeEffect;
	private AudioSource mSuccessAudio;

	private void Awake()
	{
		// If "Anchor/Window" or "hc" is missing, Awake returns before registering the response
		// handler and every widget stays null; the Flush methods all tolerate null widgets.
		window = ObjectCommon.GetChild(gameObject, "Anchor/Window",false);
		if(window == null)
		{
			return ;
		}

		mParentObj = ObjectCommon.GetChild(window, "hc",false);

		if(mParentObj == null)
		{
			return ;
		}
		mBtnClose=ObjectCommon.GetChildExUIButton(window, "lv0/bquit");
		if(mBtnClose!=null)
		{
			mBtnClose.OnButtonClick+=OnBtnCloseClicked;
		}
		mBtnCompose=ObjectCommon.GetChildExUIButton(mParentObj, "sm/b_Compose");
		if(mBtnCompose!=null)
		{
			mBtnCompose.OnButtonClick+=OnBtnComposeClicked;
		}

		GameObject go = null;

		go = ObjectCommon.GetChild(mParentObj, "lv1/hecheng/it0",false);
		if(go != null)
		{
			mTargetItem = go.AddComponent<UIGameItemEx2>();
		}

		// This resolves to hc/it0, the designer slot, which is separate from the target at
		// lv1/hecheng/it0.
		go = ObjectCommon.GetChild(window, "hc/it0",false);
		if(go != null)
		{
			mDesignerItem = go.AddComponent<UIGameItemEx2>();
			if(mDesignerItem != null)
			{
				mDesignerItem.SetOnClicked(OnDesignerItemClicked);
			}
		}

		for(int i=0; i<MaterialCountMax; i++ )
		{
			// Slot names start at 2, so material i maps to it{i+2}: i=0 gives it2 and i=2 gives
			// it4. The name labels below follow the same l{i+2} pattern.
			go = ObjectCommon.GetChild(mParentObj, string.Format("lv1/hecheng/cailiao/it{0}", i+2),false);
			if(go != null)
			{
				mMaterialItems[i] = go.AddComponent<UIGameItemEx2>();
			}
		}

		mLabelCostPrice = ObjectCommon.GetChildRichLabel(mParentObj, "lv1/hecheng/rl1");
		if(mLabelCostPrice != null)
		{
			mLabelCostPrice.text = string.Empty;
		}

		mDesignerItemName = ObjectCommon.GetChildUILabel(mParentObj, "l0");
		if(mDesignerItemName != null)
		{
			mDesignerItemName.text = string.Empty;
		}
		mTargetItemName = ObjectCommon.GetChildUILabel(mParentObj, "lv1/hecheng/l0");
		if(mTargetItemName != null)
		{
			mTargetItemName.text = string.Empty;
		}

		for(int i=0; i<MaterialCountMax; i++)
		{
			go = ObjectCommon.GetChild(mParentObj, string.Format("lv1/hecheng/cailiao/l{0}", i+2),false);
			if(go != null)
			{
				mMatItemNames[i] = go.GetComponent<UILabel>();
				if(mMatItemNames[i]!=null)
				{
					mMatItemNames[i].text = string.Empty;
				}
			}
		}

		mSuccessAudio = ObjectCommon.GetChildComponent<AudioSource>(window, "music/m_monster");
		mCanComposeEffect = ObjectCommon.GetChildComponent<ParticleSystem>(window, "hc/lv1/hecheng/effect1/u_hecheng_zhuangbei");
		mSuccessEffect = ObjectCommon.GetChildComponent<ParticleSystem>(window, "hc/lv1/hecheng/effect2/u_hecheng_hc");

		// Paired with the removal in OnRemove.
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.enGEItemPropComRet, OnReceiveProCombineResponse);
	}

	public override void OnShow(object showParam = null)
	{
		// Acts only when a location was preset. preInv is not cleared here, so a later show
		// reloads it until Clear runs. If no sheet is found, mDesignerInv is already set but
		// nothing is redrawn.
		if(preInv!=null)
		{
			mDesignerInv = preInv;

			ItemSheet designerSheet = GetItemSheet(preInv);
			if(designerSheet==null)
			{
				return ;
			}
			// Combine data is keyed by the designer sheet's name; a null result makes Flush blank
			// every field.
			CombineInfo combineInfo = Singleton<ItemCombineListSheet2Manager>.GetInstance().GetCombineInfo(designerSheet.sheetID.Name);
			mCurCombineInfo = combineInfo;
			Flush();
		}
	}

	public override void OnClose()
	{
	}

	public override void OnRemove()
	{
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.enGEItemPropComRet, OnReceiveProCombineResponse);

		if(mDesignerItem!=null)
		{
			mDesignerItem.Clear();
			mDesignerItem = null;
		}
		if(mTargetItem!=null)
		{
			mTargetItem.Clear();
			mTargetItem = null;
		}
		if(mMaterialItems!=null)
		{
			for(int i=0; i<MaterialCountMax; i++ )
			{
				if(mMaterialItems[i]!=null)
				{
					mMaterialItems[i].Clear();
					mMaterialItems[i] = null;
				}
			}
		}
		if(mLabelCostPrice!=null)
		{
			mLabelCostPrice.text = string.Empty;
			mLabelCostPrice = null;
		}
		if(mDesignerItemName!=null)
		{
			mDesignerItemName.text = string.Empty;
			mDesignerItemName = null;
		}
		if(mTargetItemName!=null)
		{
			mTargetItemName.text = string.Empty;
			mTargetItemName = null;
		}
		if(mMatItemNames!=null)
		{
			for(int i=0; i<MaterialCountMax; i++)
			{
				if(mMatItemNames[i]!=null)
				{
					mMatItemNames[i].text = string.Empty;
					mMatItemNames[i] = null;
				}
			}
		}
		mSuccessAudio= null;
		mCanComposeEffect= null;
		mSuccessEffect= null;
	}

	void OnBtnCloseClicked()
	{
		GameUIManager.instance.ShowWindow("PIC_ItemCompose", false);
	}

	void OnBtnComposeClicked()
	{
		SendCombineRequest(mDesignerInv);
	}

	void SendCombineRequest(INVENTORY.TInvLocation mDesignerInv)
	{
		// Nothing is sent until a designer is chosen; this parameter hides the field of the same
		// name.
		if(mDesignerInv != null)
		{
			T3MsgHandle.MsgItem.SendComposePropRequest(mDesignerInv);
		}
	}
	void OnReceiveProCombineResponse(ClientEvent eve)
	{
		PBMsgMatComResponse ret = eve.GetParameter<PBMsgMatComResponse>(0);
		// Code 1 counts as success; any other code is passed as text to the message manager.
		if (ret.ret_code == 1)
		{
			//	播放成功特效
			PlaySuccessEM();
			Clear();
		}
		else
		{
			RSingleton<MessageCodeMgr>.GetInstance().ShowMessage(ret.ret_code.ToString());
		}
	}

	void OnDesignerItemClicked(UIGameItemEx2 currentSelect)
	{
		// Clicking a filled slot clears the selection. An empty slot opens a list of designer
		// items in the bag, and the chosen location comes back through OnFlushDesignerItemData.
		if(mDesignerItem!=null && mDesignerInv!=null)
		{
			Clear();
		}
		else
		{
			PlayerInvManager.CItemFilterParam tempListInfo = Singleton<PlayerInvManager>.GetInstance().GetFormulaFilterParam(TItemSelectType.ItemDesigner);
			List<INVENTORY.TInvLocation> TInvLo=Singleton<PlayerInvManager>.GetInstance().GetSortedList(tempListInfo, TItemAssemble.enBag);
			Singleton<ItemSelectManager>.GetInstance().ShowItemSelect (ItemSelectManager.TSelectUIType.enCommon,TInvLo,OnFlushDesignerItemData,1);
		}
	}
	public void OnFlushDesignerItemData(INVENTORY.TInvLocation selectItemInv)
	{
		// Null locations, items without a sheet and non-designer items are ignored, and the
		// previous selection is kept.
		if(selectItemInv==null)
		{
			return ;
		}
		ItemSheet designerSheet = GetItemSheet(selectItemInv);
		if(designerSheet==null)
		{
			return ;
		}
		if(designerSheet.m_ItemType!=TItemType.ItemDesigner)
		{
			return ;
		}
		mDesignerInv = selectItemInv;
		CombineInfo combineInfo = Singleton<ItemCombineListSheet2Manager>.GetInstance().GetCombineInfo(designerSheet.sheetID.Name);
		mCurCombineInfo = combineInfo;
		Flush();
	}
	void Clear()
	{
		// Resetting the static preset too stops the next OnShow from reloading the old designer.
		preInv = null;
		mDesignerInv = null;
		mCurCombineInfo = null;
		Flush();
	}
	void Flush()
	{
		FlushTarget();
		FlushDesigner();
		FlushMaterials();
		FlushCostPrice();
		// Its boolean result is discarded here; only the effect it may start matters.
		PlayCanCombine();
	}
	void FlushTarget()
	{
		if(mTargetItem==null)
		{
			return ;
		}

		if(mCurCombineInfo==null)
		{
			mTargetItem.Clear();
			FlushTargetName(null);
			return ;
		}

		ItemSheet targetSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(mCurCombineInfo.Target);
		mTargetItem.SetSheet(targetSheet);
		FlushTargetName((targetSheet==null)?null:targetSheet.m_Name);
	}
	void FlushDesigner()
	{
		if(mDesignerItem==null)
		{
			return ;
		}

		// The slot is cleared when nothing is selected, and the name label is blanked whenever the
		// inventory lookup finds no item.
		if(mDesignerInv == null)
		{
			mDesignerItem.Clear();
		}
		GameItemSlot gameItem = Singleton<PlayerInvManager>.GetInstance().GetItem(mDesignerInv);
		if(gameItem==null)
		{
			FlushDesignerName(null);
			return ;
		}
		ItemSheet designerSheet = gameItem.GetSheet();
		FlushDesignerName((designerSheet==null)?null: designerSheet.m_Name);
		if(designerSheet==null)
		{
			return ;
		}

		mDesignerItem.SetInfo(mDesignerInv);
	}

	void FlushMaterials()
	{
		if(mMaterialItems==null)
		{
			return ;
		}
		List<MaterialInfo> materials = null;
		if(mCurCombineInfo != null)
		{
			materials = mCurCombineInfo.MaterialInfoList;
		}
		// With two materials, slots 0 and 1 are filled and slot 2 is cleared along with its label.
		int count = (materials==null)?0:materials.Count;
		for(int i=0; i<MaterialCountMax; i++)
		{
			UIGameItemEx2 itemEx = mMaterialItems[i];
			UILabel matName = mMatItemNames[i];
			if(itemEx == null)
			{
				if(matName!=null)
				 matName.text = string.Empty;
				continue;
			}
			if(i>=count)
			{
				itemEx.SetInfo(null);
				if(matName!=null)
					matName.text = string.Empty;
				continue;
			}
			MaterialInfo materialInfo = materials[i];
			if(materialInfo==null)
			{
				itemEx.SetInfo(null);
				if(matName!=null)
					matName.text = string.Empty;
				continue;
			}
			ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(materialInfo.Material);
			// The owned count covers bag and equipped items, and the slot receives both that count
			// and the required count.
			int cnt = Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialInfo.Material,TItemAssemble.enBagEquip);
			itemEx.SetSheet(itemSheet, cnt, materialInfo.Count);
			if(matName!=null)
				matName.text = (itemSheet==null)?string.Empty:itemSheet.m_Name;
		}
	}
	void FlushCostPrice()
	{
		if(mLabelCostPrice == null)
		{
			return ;
		}
		if(mCurCombineInfo==null)
		{
			mLabelCostPrice.text = string.Empty;
			return ;
		}
		
		// The cost is shown as rich text in unbound money.
		mLabelCostPrice.text = ClientRTextSupport.GetPriceRichTextEx(TConsumeType.UnBoundMoney, mCurCombineInfo.Cost);
	}

	void FlushDesignerName(string name)
	{
		if(mDesignerItemName==null)
		{
			return ;
		}
		if(string.IsNullOrEmpty(name))
		{
			mDesignerItemName.text = name;
			return ;
		}

		mDesignerItemName.text = name;
	}
	void FlushTargetName(string name)
	{
		if(mTargetItemName==null)
		{
			return ;
		}
		if(string.IsNullOrEmpty(name))
		{
			mTargetItemName.text = name;
			return ;
		}
		
		mTargetItemName.text = name;
	}
	void PlaySuccessEM()
	{
		if (mSuccessEffect!=null)
		{
			mSuccessEffect.Play();
		}
		if(mSuccessAudio!=null)
		{
			mSuccessAudio.Play();
		}
	}
	bool PlayCanCombine()
	{
		// Returns false as soon as a material entry or its sheet is missing, or the player owns
		// too few; for example, owning 2 of 3 required fails. The effect starts only when every
		// material passes.
		if(mDesignerInv == null || mCurCombineInfo==null)
		{
			return false;
		}
		List<MaterialInfo> materials = mCurCombineInfo.MaterialInfoList;
		for(int i=0; i<materials.Count; i++ )
		{
			MaterialInfo materialInfo = materials[i];
			if(materialInfo==null)
			{
				return false;
			}
			ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(materialInfo.Material);
			if(itemSheet==null)
			{
				return false;
			}
			int cnt= Singleton<PlayerInvManager>.GetInstance().GetItemCount(materialInfo.Material,TItemAssemble.enBagEquip);
			if(cnt< materialInfo.Count)
			{
				return false;
			}
		}
		if(mCanComposeEffect!=null)
		{
			mCanComposeEffect.Play();
		}
		return true;
	}

	ItemSheet GetItemSheet(INVENTORY.TInvLocation tInvLoc)
	{
		// Returns null when no item sits at the location.
		GameItemSlot item = Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);
		if(item==null)
		{
			return null;
		}
		return item.GetSheet();
	}
}

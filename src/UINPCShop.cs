/*
 * Fills the NPC shop window from the trade manager and the server database, and opens the buy
 * window for the goods that are clicked. OnShow copies the static shop type, subscribes to the
 * shop-fill event (OnClose removes it) and fills the window at once. The event refills the window
 * only when it names this shop.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using Common;
using ZenraLix;

/*
 * NPC商店（PNS_NPCShop）：打开前设好mWantShopType。店名放在"lv1/l1"，店分支下第i件货物放在图标"lv1/it{i}"上，点图标打开购买框（PBu_Buy）。
 */
public class UINPCShop : GameUIPanelBase
{
	public static ShopType mWantShopType = ShopType.ShopBegin;

	private ShopType mShopType;
	private List<UIGameItemEx2> mItems = new List<UIGameItemEx2>();

	public override void OnShow(object showParam = null)
	{
		mShopType = mWantShopType;
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEUINpcShopFill, OnShopFill);
		Fill();
	}

	public override void OnClose()
	{
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEUINpcShopFill, OnShopFill);
	}

	public override void OnRemove()
	{
		mItems.Clear();
	}

	private void OnShopFill(ClientEvent eve)
	{
		if (eve.GetParameter<ShopType>(0) == mShopType)
		{
			Fill();
		}
	}

	private void Fill()
	{
		TradeManager trade = Singleton<TradeManager>.GetInstance();
		SetText("lv1/l1", trade.mShopName[(int)mShopType]);
		mItems.Clear();
		// Walks it0, it1 and so on until a child is missing, so the number of icon slots in the
		// window limits how many goods can show. Slot i reads branch i of the shop's database
		// branch.
		for (int i = 0; ; i++)
		{
			GameObject go = ObjectCommon.GetChild(FindWindow(), "lv1/it" + i, false);
			if (go == null)
			{
				break;
			}
			UIGameItemEx2 item = go.GetComponent<UIGameItemEx2>() ?? go.AddComponent<UIGameItemEx2>();
			item.SetOnClicked(OnItemClicked);
			mItems.Add(item);
			int goods = RSingleton<DBRoot>.GetInstance().GetBranch(trade.mShopBranch[(int)mShopType], i.ToString());
			uint sheetId = (uint)RSingleton<DBRoot>.GetInstance().GetValue64ByName(goods, ":SHEET");
			T3Sheets.ItemSheet sheet = sheetId == 0 ? null : Singleton<SheetManager>.GetInstance().GetItemSheet(sheetId);
			// Slots whose goods have no sheet id, or an id with no sheet, are hidden but stay in
			// mItems, so list indexes still match slot numbers.
			go.SetActive(sheet != null);
			if (sheet != null)
			{
				item.SetSheet(sheet);
			}
		}
	}

	private void OnItemClicked(UIGameItemEx2 item)
	{
		// The position in mItems equals the slot number i. The buy window receives it through a
		// static field, together with the shop type.
		UIBuyPanel.index = mItems.IndexOf(item);
		UIBuyPanel.mShopType = mShopType;
		GameUIManager.instance.ShowWindow("PBu_Buy");
	}
}

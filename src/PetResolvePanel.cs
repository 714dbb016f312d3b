/*
 * Lets the player pick up to eight pets to resolve, previews the merged items they would yield and
 * the total cost, and sends the resolve request. Slot state lives in the static mFoodIds array,
 * which each ResolvedPet row shares by index. Client events drive the refresh: a selection fills
 * free slots, a cleared slot recomputes the preview, and a result resets everything. Handlers are
 * added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using T3Sheets;
using FenteDex;
using T3MsgHandle;

public class PetResolvePanel : MonoBehaviour
{
	/// <summary>
	/// Only this many reward rows exist, so merged entries past the fourth are computed but not
	/// displayed.
	/// </summary>
	private const int SHOW_REWARD_ITEM_COUNT = 4;
	/// <summary>
	/// Holds the pet id per slot, with 0 meaning empty. It is static so ResolvedPet rows can count
	/// free slots and zero their own entry, and its size matches mFoodPet.
	/// </summary>
	public static ulong[]				mFoodIds = new ulong[8];
	private ExUIRichLabel				mLabelCost;
	private StringBuilderEx				mStrBuilder = new StringBuilderEx(32);
	private ResolvedPet[]				mFoodPet = new ResolvedPet[8];
	private RewardItem[]				mRewardItems = new RewardItem[SHOW_REWARD_ITEM_COUNT];
	private List<ZentaRix.PBMsgItemQuantity> mShowRewardItemList = new List<ZentaRix.PBMsgItemQuantity>();

	void Awake()
	{
		// The static ids outlive any one panel, so they are reset here before rows are bound.
		for (int i = 0; i < 8; ++i)
		{
			mFoodIds[i] = 0;
		}

		ExUIButton tmpButton = ObjectCommon.GetChildExUIButton(this.gameObject, "b_fenjie");
		if (tmpButton != null)
		{
			tmpButton.OnButtonClick = OnResolveClicked;
		}

		for (int i = 0; i < 8; ++i)
		{
			mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat("zb/it{0}", i.ToString());
			// Row i is bound to child "zb/it{i}" and keeps i so it can clear mFoodIds[i] itself.
			mFoodPet[i] = new ResolvedPet();
			mFoodPet[i].Init(ObjectCommon.GetChild(this.gameObject, mStrBuilder.ToString()), i);
		}

		for (int i = 0; i < mRewardItems.Length; ++i)
		{
			mStrBuilder.Length = 0;
			mStrBuilder.AppendFormat("hj/it{0}", i.ToString());
			mRewardItems[i] = new RewardItem();
			mRewardItems[i].Init(ObjectCommon.GetChild(this.gameObject, mStrBuilder.ToString()));
		}

		mLabelCost = ObjectCommon.GetChildRichLabel(this.gameObject, "rl1");
		if (mLabelCost != null)
		{
			mLabelCost.text = string.Empty;
		}
	}

	void OnDestroy()
	{
		mStrBuilder = null;
	}

	void OnEnable()
	{
		// Clear runs before subscribing, so a reopened panel starts with empty slots, rewards and
		// cost.
		Clear();
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GESelectResolvePet, OnResolveSelected);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEClearResolvePet, OnFlushReward);
		RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEResolvePetResult, OnResolvePetResult);
	}

	void OnDisable()
	{
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GESelectResolvePet, OnResolveSelected);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEClearResolvePet, OnFlushReward);
		RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEResolvePetResult, OnResolvePetResult);
	}

	/// <summary>
	/// Sends at once unless a selected pet reaches the high-level setting or the valuable-quality
	/// setting. In that case the confirm window is shown with OnRealResolve as its callback, and
	/// nothing is sent until the player confirms. An id whose pet can't be found still counts
	/// toward hasPet.
	/// </summary>
	private void OnResolveClicked()
	{
		bool hasPet = false;
		for (int i = 0; i < mFoodIds.Length; ++i)
		{
			ulong petId = mFoodIds[i];
			if (petId == 0)
			{
				continue;
			}

			hasPet = true;
			MagicWeapon pet = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(petId);
			if (pet == null)
			{
				continue;
			}

			if (pet.GetLevel() >= xyjClient.Setting.HighLevel || (int)pet.GetQuality() >= xyjClient.Setting.ValuableItem)
			{
				Singleton<AffrimManager>.GetInstance().OnAffirmed = OnRealResolve;
				Singleton<AffrimManager>.GetInstance().WarningWords = T3StringManager.StringManagerParser.instance().GetStaticStringVal("warning_pet_resolve");
				GameUIManager.instance.ShowWindow("PAF_Affirm", true);
				return;
			}
		}

		if (hasPet)
		{
			OnRealResolve();
		}
	}

	private void OnRealResolve()
	{
		// The whole eight-entry array is sent, with empty slots included as 0.
		MsgMagicWeapon.SendResolvePet(mFoodIds);
	}

	private void Clear()
	{
		for (int i = 0; i < mFoodPet.Length; ++i)
		{
			mFoodPet[i].Clear();
		}

		for (int i = 0; i < mRewardItems.Length; ++i)
		{
			mRewardItems[i].Clear();
		}

		mLabelCost.text = string.Empty;
		mShowRewardItemList.Clear();
	}

	/// <summary>
	/// Places each selected id into the next empty slot in index order; once all eight are taken,
	/// remaining ids are not placed. Example: with slots 0 and 2 filled, selection {a, b} puts a in
	/// slot 1 and b in slot 3.
	/// </summary>
	private void OnResolveSelected(ClientEvent eve)
	{
		if (mFoodPet == null)
		{
			return;
		}

		List<ulong> selectList = Singleton<MagicWeaponManager>.GetInstance().mSelectMWIdList;
		if (selectList == null)
		{
			return;
		}

		foreach (ulong petId in selectList)
		{
			for (int i = 0; i < mFoodIds.Length; ++i)
			{
				if (mFoodIds[i] == 0)
				{
					mFoodPet[i].FillData(petId);
					mFoodIds[i] = petId;
					break;
				}
			}
		}

		FlushResolveReward();
	}

	private void OnFlushReward(ClientEvent eve)
	{
		FlushResolveReward();
	}

	/// <summary>
	/// Rebuilds the preview from the current slots. It merges every pet's rewards, fills the four
	/// rows (passing null blanks the unused ones), then sums the resolve costs.
	/// </summary>
	private void FlushResolveReward()
	{
		if (mShowRewardItemList == null)
		{
			mShowRewardItemList = new List<ZentaRix.PBMsgItemQuantity>();
		}

		mShowRewardItemList.Clear();

		for (int i = 0; i < mFoodIds.Length; ++i)
		{
			if (mFoodIds[i] != 0)
			{
				AddItemToRewardList(mFoodIds[i]);
			}
		}

		for (int i = 0; i < mRewardItems.Length; ++i)
		{
			if (i < mShowRewardItemList.Count)
			{
				mRewardItems[i].Flush(mShowRewardItemList[i]);
			}
			else
			{
				mRewardItems[i].Flush(null);
			}
		}

		int totalCost = 0;
		for (int i = 0; i < mFoodIds.Length; ++i)
		{
			ulong mwId = mFoodIds[i];
			if (mwId == 0)
			{
				continue;
			}

			MagicWeapon mw = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(mwId);
			if (mw == null)
			{
				continue;
			}

			MagicWeaponSheet sheet = mw.GetSheet();
			if (sheet == null)
			{
				continue;
			}

			totalCost += sheet.GetResolveCost();
		}

		// The cost is compared against unbound money only; when it exceeds that balance the text
		// is wrapped in the red style tag.
		int myMoney = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);

		StringBuilderEx builder = new StringBuilderEx();
		builder.AppendFormat("{0}{1}", totalCost.ToString(), "<I=1,30,30>#item_1:tongqian</I>");
		string resultStr = builder.ToString();
		if (totalCost <= myMoney)
		{
			mLabelCost.text = resultStr;
		}
		else
		{
			mLabelCost.text = "<S=TextRed>" + resultStr + "</S>";
		}
	}

	/// <summary>
	/// Merges one pet's resolve-table items, plus its total exp converted to exp items, into
	/// mShowRewardItemList by sheet id. It returns false on a missing pet, sheet, table or exp
	/// item, or on non-positive exp. Items merged before that return stay in the list, and the
	/// caller ignores the result.
	/// </summary>
	private bool AddItemToRewardList(ulong petId)
	{
		if (petId == 0 || mShowRewardItemList == null)
		{
			return false;
		}

		MagicWeapon pet = Singleton<MagicWeaponManager>.GetInstance().GetMagicWeapnById(petId);
		if (pet == null)
		{
			return false;
		}

		MagicWeaponSheet petSheet = pet.GetSheet();
		if (petSheet == null)
		{
			return false;
		}

		string sheetId = petSheet.GetResolveItemTable();
		ItemListSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemListSheet(sheetId);
		if (itemSheet == null)
		{
			return false;
		}

		DfnRewardItem[] items = itemSheet.GetItemList();
		if (items == null)
		{
			return false;
		}

		for (int i = 0; i < items.Length; ++i)
		{
			ItemSheet item = Singleton<SheetManager>.GetInstance().GetItemSheet(items[i].Item);
			if (item == null)
			{
				continue;
			}

			ZentaRix.PBMsgItemQuantity newItem = new ZentaRix.PBMsgItemQuantity();
			newItem.count = items[i].Count;
			newItem.sheet_id = item.sheetID.ID;

			bool bSame = false;
			// Merging example: two pets whose tables each give 3 of the same item produce one
			// entry of 6.
			for (int j = 0; j < mShowRewardItemList.Count; ++j)
			{
				if (newItem.sheet_id == mShowRewardItemList[j].sheet_id)
				{
					mShowRewardItemList[j].count += items[i].Count;
					bSame = true;
					break;
				}
			}

			if (bSame == false)
			{
				mShowRewardItemList.Add(newItem);
			}
		}

		long totalExp = pet.GetToTalExp();
		ItemSheet transSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(xyjClient.Setting.PetExpItemSheet);
		if (transSheet == null)
		{
			return false;
		}

		if (transSheet.mSwallowExp <= 0 || totalExp <= 0)
		{
			return false;
		}

		// Integer division drops the remainder: 250 total exp at 100 per item gives 2 items. Less
		// than 100 gives 0, and no entry is added.
		int transCount = (int)(totalExp / transSheet.mSwallowExp);
		if (transCount <= 0)
		{
			return true;
		}

		ZentaRix.PBMsgItemQuantity transItem = new ZentaRix.PBMsgItemQuantity();
		transItem.sheet_id = transSheet.sheetID.ID;
		transItem.count = transCount;
		for (int j = 0; j < mShowRewardItemList.Count; ++j)
		{
			if (transItem.sheet_id == mShowRewardItemList[j].sheet_id)
			{
				mShowRewardItemList[j].count += transItem.count;
				return true;
			}
		}
		mShowRewardItemList.Add(transItem);

		return true;
	}

	public void OnResolvePetResult(ClientEvent eve)
	{
		Clear();
	}
}

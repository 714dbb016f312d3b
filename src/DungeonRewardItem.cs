/*
 * One reward icon cell in a dungeon UI. FillSheetInfo looks up an item sheet by name, sets the
 * item and quality icons and the count text, and shows the got mark or the pending effect from the
 * dungeon's reward state. In Seek-type dungeon groups, the count is coloured by whether the player
 * holds enough, and the got mark and effect are hidden. A click opens the item tooltip or, outside
 * Seek, requests the clear reward when the dungeon has a first reward. Refresh re-reads the reward
 * state for the dungeon id stored by the last successful fill.
 */
using UnityEngine;
using FenteDex;
using T3StringManager;

internal class DungeonRewardItem : UIIconBase
{    
    private ExUIRichLabel mItemNumber = null;
    private GameObject mObjGot = null;
    private GameObject mObjEff = null;
	/// <summary>
	/// Updated only when FillSheetInfo finds a sheet; 0 means no dungeon, and a non-Seek click then
	/// does nothing.
	/// </summary>
	private uint m_DungeonSheetId = 0;

    private T3Sheets.ItemSheet mSheet = null;
    private SimpleIcon mIcon = null;
    private SimpleIcon mClassIcon = null;

    private void Awake()
    {
        mItemNumber = ObjectCommon.GetChildRichLabel(gameObject, "l1");
        mIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "ss3");
        mClassIcon = ObjectCommon.AddChildSimpleIcon(gameObject, "ss4");
        mObjGot = ObjectCommon.GetChild(gameObject, "s2");
        mObjEff = ObjectCommon.GetChild(gameObject, "effect");
        // A button on the cell itself gets the dungeon-aware handler; only when there is none does
        // child button b1 get the tooltip-only handler.
        ExUIButton btn = gameObject.GetComponent<ExUIButton>();
        if (btn != null)
        {
            btn.OnButtonClick = OnButtonClick;
        }
        else
        {
            btn = ObjectCommon.GetChildExUIButton(gameObject, "b1");
            if (btn != null)
            {
                btn.OnButtonClick = OnRewardClick;
            }
        }
    }

    /// <summary>
    /// Icon sprites are cleared before their references are dropped, and then the base class
    /// finishes.
    /// </summary>
    protected override void OnIconDestroy()
    {
        if (mIcon != null)
        {
            mIcon.ClearIcon();
        }

        if (mClassIcon != null)
        {
            mClassIcon.ClearIcon();
        }

        mIcon = null;
        mClassIcon = null;
        mSheet = null;
        mItemNumber = null;

        base.OnIconDestroy();
    }

    void OnButtonClick()
    {
        // In Seek dungeons a click only shows the tooltip. Elsewhere, if a dungeon id is set and
        // that dungeon has a first reward, the click sends the clear-reward request instead of
        // showing the tooltip.
        if (Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() == Common.TDungeonGroupType.Seek)// 探索
        {
            if (null != mSheet)
			{
				string toolTip = mSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS());
				Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(toolTip);
			}
        }
        else if (m_DungeonSheetId != 0u)
        {
            DungeonDetail detail = Singleton<DungeonManager>.GetInstance().GetDungeonDetail(m_DungeonSheetId);
            if (detail == null)
            {
                return;
            }

            if (detail.HasFirstReward())                
            {
                T3MsgHandle.MsgDungeon.SendReuireClearReward(m_DungeonSheetId);
            }
            else
            {
                if (null != mSheet)
                {
                    string toolTip = mSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS());
                    Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(toolTip);
                }
            }
        }
    }

    private void OnRewardClick()
    {
        if (null != mSheet)
        {
            string toolTip = mSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS());
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(toolTip);
        }
    }

    public void FillSheetInfo(string name, int count = 0, uint dungeonSheetId = 0)
    {
        // An unknown item name resets the cell through ClearInfo and leaves the stored dungeon id
        // unchanged.
        T3Sheets.ItemSheet itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(name);
        if (itemSheet == null)
        {
            ClearInfo();
            return;
        }

        mSheet = itemSheet;
			
        if (null != mSheet)
        {
            if (null != mIcon)
            {
                mIcon.SetIcon(itemSheet.m_Atlas, itemSheet.m_Icon);
            }
            if (null != mClassIcon)
            {
                mClassIcon.SetIcon("icon_ui", itemSheet.GetItemQualitySprite());
            }
           				
			if(Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() == Common.TDungeonGroupType.Seek)//探索
			{
				// In Seek, a count of 0 leaves the number blank. Both yuanbao types are compared
				// against the wallet in SetConsumeCount; other items are compared against bag
				// stock in SetSeekCount.
				if(0 != count)
				{
					//1.如果是绑元，不是绑钱，
					//2.如果是元宝 
					//数量尽量显示白色，除非不足的，就显示红色。
					if(mSheet.m_ItemType == Common.TItemType.BoundYuanbao || 
                        mSheet.m_ItemType == Common.TItemType.UnboundYuanbao)
					{
						SetConsumeCount(itemSheet, count);
					}
					else
					{
						SetSeekCount(itemSheet, count);
					}
				}
				else
				{
					if (null != mItemNumber)
					{
						mItemNumber.text = string.Empty;
					}
				}
			}
			else
			{
				// Outside Seek the count is shown in plain white, and it is blank for zero or
				// below.
				SetCount(count);
			}
        }

		
		if(Singleton<DungeonManager>.GetInstance().GetDungeonGroupType() == Common.TDungeonGroupType.Seek)//探索
		{
            if (null != mObjGot)
            {
                mObjGot.SetActive(false);
            }
            if (null != mObjEff)
            {
                mObjEff.SetActive(false);
            }
		}	
		else
		{
			if (null != mObjGot)
			{
                // The got mark shows once the reward is taken. The effect shows when the dungeon
                // has been cleared at least once but its reward is not yet taken. An unknown
                // dungeon id hides both.
                DungeonDetail dungeon = Singleton<DungeonManager>.GetInstance().GetDungeonDetail(dungeonSheetId);                
				mObjGot.SetActive(null != dungeon && dungeon.mRewardGot);
			}
			if (null != mObjEff)
			{
                DungeonDetail dungeon = Singleton<DungeonManager>.GetInstance().GetDungeonDetail(dungeonSheetId);
				mObjEff.SetActive(null != dungeon && dungeon.ClearanceTimes > 0 && !dungeon.mRewardGot);
			}
		}

		m_DungeonSheetId = dungeonSheetId;
    }

    //canget刷新  dungeonid dungeongottimes
    public void Refresh()
    {
        // Applies the same got-mark and effect rule as the non-Seek branch of FillSheetInfo, using
        // the stored dungeon id.
        if (null != mObjGot)
        {
            DungeonDetail dungeon = Singleton<DungeonManager>.GetInstance().GetDungeonDetail(m_DungeonSheetId);            
            mObjGot.SetActive(null != dungeon && dungeon.mRewardGot);
        }
        if (null != mObjEff)
        {
            DungeonDetail dungeon = Singleton<DungeonManager>.GetInstance().GetDungeonDetail(m_DungeonSheetId);            
            mObjEff.SetActive(null != dungeon && dungeon.ClearanceTimes > 0 && !dungeon.mRewardGot);
        }
    }

    #region 设置数量相关

	/// <summary>
	/// 背包道具数量用白色显示，如果不足量够该物品，则数量用红色显示
	/// </summary>
	/// <param name="sheet"></param>
	/// <param name="expendCount"></param>
	private void SetSeekCount(T3Sheets.ItemSheet sheet, int expendCount)
	{
		if(sheet == null || mItemNumber == null)
		{
			return;
		}
		
		// The required count is shown either way and only its colour changes: needing 3 with 2 in
		// the bag shows a red 3.
		int counts = Singleton<PlayerInvManager>.GetInstance().GetItemCount(sheet, TItemAssemble.enBag);
		
		if (null != mItemNumber)
		{
			if (counts < expendCount)
			{
				mItemNumber.text = expendCount.ToString();
				mItemNumber.color = Color.red;
			}
			else
			{
				mItemNumber.text = expendCount.ToString();
				mItemNumber.color = Color.white;
			}
		}
	}
	
	#region 设置数量
    /// <summary>
	/// 设置物品数量。非法直接为空。都是正常的数量。
    /// </summary>
    /// <param name="count"></param>
    private void SetCount(int count)
    {
        if (null != mItemNumber)
		{
			// Zero or negative counts show as blank text.
			if (count <= 0)
			{
				mItemNumber.text = string.Empty;
			}
			else
			{
            	mItemNumber.text = count.ToString();
			}
            mItemNumber.color = Color.white;
        }
    }

	/// <summary>
	/// 钱和元宝与需要值比较
	/// </summary>
	/// <param name="sheet"></param>
	/// <param name="count"></param>
	private void SetConsumeCount(T3Sheets.ItemSheet sheet, int count)
	{
		if(sheet == null || mItemNumber == null)
		{
			return;
		}

		// Item types not matched below keep nBagCount at 0, so any positive requirement shows red;
		// from FillSheetInfo, only the two yuanbao types reach this method.
		int nBagCount = 0;

		if (sheet.m_ItemType == Common.TItemType.BoundMoney)			// 绑定类型的钱
		{
			nBagCount = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.BOUND_MONEY);
        }
		else if (sheet.m_ItemType == Common.TItemType.UnboundMoney)		// 非绑定类型的钱
		{
			nBagCount = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY);
        }
		else if (sheet.m_ItemType == Common.TItemType.BoundYuanbao)		// 绑定类型的元宝
		{
			nBagCount = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.BOUND_YUANBAO);
		}
		else if (sheet.m_ItemType == Common.TItemType.UnboundYuanbao)	// 非绑定类型的元宝
		{
			nBagCount = Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO);
		}
		else if (sheet.m_ItemType == Common.TItemType.LingQi)
		{
			nBagCount = Singleton<Riches>.GetInstance().GetRiches(Common.TRichesType.LingQi);
		}
		else if (sheet.m_ItemType == Common.TItemType.ZhenQi)
		{
			UserEntity userEntity = FenteDex.Singleton<EntityManager>.GetInstance().GetUserEntity();
			if (userEntity != null)
			{
				// ZhenQi is truncated to int, and with no user entity it counts as 0.
				nBagCount = (int)userEntity.GetZhenQiValue();
			}
		}
		
		if(nBagCount < count)
		{
			mItemNumber.color = Color.red;
		}
		else
		{
			mItemNumber.color = Color.white;
		}

		mItemNumber.text = count.ToString();
	}

    /// <summary>
    /// 清理信息
    /// </summary>
    private void ClearInfo()
    {
        // Resets the text, icons, got mark and effect, so a reused cell keeps nothing from its
        // previous item.
        mSheet = null;

        if (null != mItemNumber)
        {
            mItemNumber.text = string.Empty;
        }
        if (null != mIcon)
        {
            mIcon.ClearIcon();
        }
        if (null != mClassIcon)
        {
            mClassIcon.ClearIcon();
        }
        if (null != mObjGot)
        {
            mObjGot.SetActive(false);
        }
        if (null != mObjEff)
        {
            mObjEff.SetActive(false);
        }
    }

    #endregion

    #endregion
}

/*
 * Drives the pet bag window. It fills a list of exchangeable pets and four item slots from game
 * data, and it redraws both whenever the debris-info event fires while the window is shown. Awake
 * wires the buttons, builds the four slot components and reads the four slot item names from
 * settings. OnShow runs FlushPanel and then subscribes to the event, and OnClose removes that same
 * handler, so the two must stay paired. FlushPanel is the only place that writes list rows and
 * slot contents, and OnRemove drops the cached references.
 */
using System.Collections.Generic;
using UnityEngine;
using FenteDex;

class PetBagPanel : GameUIPanelBase
{
    #region 定义区

    private ExUIListViewTest mUIExchangeList = null;
    System.Text.StringBuilderEx mStrBuilder = new System.Text.StringBuilderEx(32);
    private const int mPetAdvanceItemType = 4;
    /// <summary>
    /// One slot per index 0 to 3, built in Awake from the children it1 to it4. An entry stays null
    /// when its child yields no component, and FlushPanel then skips it.
    /// </summary>
    private UIGameItemEx2[] mAdvanceItem = new UIGameItemEx2[mPetAdvanceItemType];
    /// <summary>
    /// Item sheet names read from settings, index-aligned with mAdvanceItem so that slot i shows
    /// the item named at i.
    /// </summary>
    private string[] mShowPetItemName = new string[mPetAdvanceItemType];
    #endregion

    #region 初始化
    void Awake()
    {
        var childWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window/");
        ExUIButton resolveButton = ObjectCommon.GetChildExUIButton(childWindow, @"baoguo/bg/b1");
        if (resolveButton != null) { resolveButton.OnButtonClick = OnResolveClicked; }

        ExUIButton closeButton = ObjectCommon.GetChildExUIButton(childWindow, @"lv0/back1/b_close");
        if (closeButton != null)
        {
            closeButton.OnButtonClick = this.OnClosButtonClick;
        }

        
        for (int i = 0; i < mPetAdvanceItemType;i++ )
        {
            // The builder is shared, so it is emptied before each path is formatted; i = 0 gives
            // baoguo/bg/it1.
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat("baoguo/bg/it{0}", i + 1);
            mAdvanceItem[i] = ObjectCommon.AddChildComponent<UIGameItemEx2>(childWindow, mStrBuilder.ToString());
            if (mAdvanceItem[i] != null)
            {
                mAdvanceItem[i].SetOnClicked(OnItemClick);
            }
        }
        mUIExchangeList = ObjectCommon.GetChildExUIListViewTest(childWindow, @"baoguo/duihuan/sv/ExUIGrid/ExUIDragPanelContents/mission");

        mShowPetItemName[0] = xyjClient.Setting.PetShowItemSheet1;
        mShowPetItemName[1] = xyjClient.Setting.PetShowItemSheet2;
        mShowPetItemName[2] = xyjClient.Setting.PetShowItemSheet3;
        mShowPetItemName[3] = xyjClient.Setting.PetShowItemSheet4;
    }

    public override void OnClose()
    {
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFlushDebrisInfo, this.OnDebrisChnage);
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }
        var itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            // Builds tooltip text for the clicked slot's sheet in the bag tooltip style and opens
            // it. A slot with no sheet shows nothing.
            var strTips = itemSheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(strTips, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    private void OnClosButtonClick()
    {
        GameUIManager.instance.ShowWindow("PPB_PetBag", false, null, null);
    }

    public override void OnRemove()
    {
        mStrBuilder = null;
        if (mUIExchangeList != null)
        {
            mUIExchangeList.Clear();
            mUIExchangeList = null;
        }
        for (int i = 0; i < mPetAdvanceItemType; i++)
        {
            mAdvanceItem[i] = null;
        }
    }

    public override void OnShow(object showParam = null)
    {
        FlushPanel();

        // Registered after the first FlushPanel so that later debris changes redraw the panel;
        // OnClose removes the same handler.
        FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFlushDebrisInfo, this.OnDebrisChnage);
    }

    private void FlushPanel()
    {
        T3Sheets.ExchangeSheetList exchangeSheetList = FenteDex.Singleton<FenteDex.PetBagManager>.GetInstance().GetExchangeSheet();
        if (exchangeSheetList == null)
        {
            return;
        }
        if (mUIExchangeList == null)
        {
            return;
        }
        // Rows are rebuilt from scratch on every flush. The list is cleared, then one
        // UIExchangeItem is added per exchangeable pet and filled from the sheet name at the same
        // index.
        mUIExchangeList.Clear();
        int totalPet = exchangeSheetList.GetExchangePetCount();
        for (int i = 0; i < totalPet; i++)
        {
            UIExchangeItem exchangeItem = mUIExchangeList.AddElmToList<UIExchangeItem>();
            if (exchangeItem != null)
            {
                exchangeItem.FlushItem(exchangeSheetList.GetItemSheet(i));
            }
        }       

        // Bounded by both the constant and the name array length. A slot is left unchanged when
        // its component or name is null, or when the name resolves to no sheet.
        for (int i = 0;i < mPetAdvanceItemType && i < mShowPetItemName.Length;i++ )
        {
            if ( (mAdvanceItem[i] == null) || mShowPetItemName[i] == null)
            {
                continue;
            }
            var curItemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mShowPetItemName[i]);
            if (curItemSheet == null)
            {
                continue;
            }
            // Counts only the copies in the bag container (enBag) and shows that number on the
            // slot.
            var itemHaveNum = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItemCount(curItemSheet, TItemAssemble.enBag);
            mAdvanceItem[i].SetSheet(curItemSheet, itemHaveNum, false);
        }
        
    }
    #endregion

    #region 游戏事件
    void OnDebrisChnage(ClientEvent evt)
    {
        FlushPanel();
    }

    void OnResolveClicked()
    {
        GameUIManager.instance.ShowWindow("PPB_PetBag", false, null, null);
         
        // Hides this panel, then opens the pet window with a one-entry list holding the EPetItem
        // tab name as its show parameter.
        List<string> petMainPanelTabTypes = new List<string>();
        petMainPanelTabTypes.Add(PetMainPanel.ETabType.EPetItem.ToString());
        GameUIManager.instance.ShowWindow("PPe_Pet", true, petMainPanelTabTypes, null);

    }
    #endregion
}

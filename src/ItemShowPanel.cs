/*
 * Shows the "PGS_GiftsShow" preview window from the state held by ItemShowManager. Awake looks up
 * the child widgets once. OnShow reads the args stored for the window, sets the probability
 * prompt, and uses args[0] to list either item sheets or gift items. Each list also sets the
 * button text and title and pads the list with empty cells up to four. The delegate button runs
 * ItemShowManager.mButtonClicked and then closes the window, and OnClose calls ClearInfo so the
 * next opening starts without the previous callback or title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FenteDex;
using T3Sheets;

/// <summary>
/// 物品显示面板
/// </summary>
public class ItemShowPanel : GameUIPanelBase
{
    private ExUIListViewTest mListViewItem;
    private ExUIButton mButtonQuit;
    private ExUIButton mDelegateButton;

    private GameObject mRightObj;
    private UILabel mTitle;
    private UILabel mProbabilityPrompt;
    
    private void Awake()
    {
        // Every widget is looked up under Anchor/Window; a missing child leaves its field null,
        // and the later methods skip that widget.
        GameObject tempObj = ObjectCommon.GetChild(gameObject, "Anchor/Window",false);
        mButtonQuit = ObjectCommon.GetChildExUIButton(tempObj,"b2");
        if (mButtonQuit != null)
        {
            mButtonQuit.OnButtonClick = OnButtonQuitClicked;
        }

        mDelegateButton = ObjectCommon.GetChildExUIButton(tempObj,"b_lingqu");
        if (mDelegateButton != null)
        {
            mDelegateButton.OnButtonClick = OnButtonClicked;
        }

        mRightObj = ObjectCommon.GetChild(tempObj,"s1",false);

        mTitle = ObjectCommon.GetChildUILabel(tempObj,"lv0/r1");
        mProbabilityPrompt = ObjectCommon.GetChildUILabel(tempObj,"l1");

        mListViewItem = ObjectCommon.GetChildExUIListViewTest(tempObj,"sv/ExUIGrid/ExUIDragPanelContents/list_acc");
    }

    /// <summary>
    /// 面板关闭时
    /// </summary>
    public override void OnClose()
    {
        Singleton<ItemShowManager>.GetInstance().ClearInfo();
    }

    /// <summary>
    /// 面板显示
    /// </summary>
    /// <param name="showParam"></param>
    public override void OnShow(object showParam = null)
    {
        ShowItem();
    }

    //设置按钮状态
    private void SetButtonState()
    {
        // Acts only while IsDisable is false, replacing the text ShowButtonTitle just set with
        // Confirm; closing the panel sets IsDisable back to true.
        if (mDelegateButton != null && !Singleton<ItemShowManager>.GetInstance().IsDisable)
        {
            mDelegateButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(ItemShowManager.Confirm);
        }
    }

    /// <summary>
    /// 面板移除时资源清理
    /// </summary>
    public override void OnRemove()
    {
        mListViewItem = null;
        mButtonQuit = null;
        mDelegateButton = null;
        mRightObj = null;
        mTitle = null;
        mProbabilityPrompt = null;
    }

    private void ShowItem()
    {
        // The args are removed once read, so a later OnShow without a new ShowPanel call returns
        // here and leaves the list as it was.
        List<string> args = GameUIManager.instance.GetShowArgs("PGS_GiftsShow") as List<string>;
        if (args == null || args.Count < 1)
        {
            return;
        }
        GameUIManager.instance.RemoveShowArgs("PGS_GiftsShow");

        if (mProbabilityPrompt != null)
        {
            string probability = Singleton<ItemShowManager>.GetInstance().GetProbability();
            // Matches the exact text ItemShowManager keeps; any other value, including an empty
            // string, shows the prompt.
            if (probability == "false")
            {
                mProbabilityPrompt.gameObject.SetActive(false);
            }
            else
            {
                mProbabilityPrompt.gameObject.SetActive(true);
                mProbabilityPrompt.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("Gift_Probability_Prompt");
            }
        }

        // Any other mode string shows nothing beyond the probability prompt.
        if (args[0] == "ItemSheet")
        {
            ShowSheetInfo();
        }
        else if (args [0]== "GiftsName")
        {
            ShowGiftsInfo();
        }
    }

    /// <summary>
    /// 显示物品表信息
    /// </summary>
    private void ShowSheetInfo()
    {
        List<ItemSheet> SheetList = Singleton<ItemShowManager>.GetInstance().GetItemSheetList();
        if (SheetList == null)
        {
            return;
        }

        if (mListViewItem == null || mRightObj == null)
        {
            return;
        }
        // The right-hand object is shown only for more than four entries, the number the padding
        // loop below fills up to.
        if (SheetList.Count > 4)
        {
            mRightObj.SetActive(true);
        }
        else
        {
            mRightObj.SetActive(false);
        }

        mListViewItem.Clear();
        ShowButtonTitle();

        // i carries over into the second loop: with 2 sheets it adds 2 empty cells to make 4, and
        // with 5 or more it adds none. Null entries get no cell but still advance i, so three
        // sheets with one null give 2 filled cells plus 1 empty cell.
        int i = 0;
        for (; i < SheetList.Count; ++i)
        {
            if (SheetList[i] != null)
            {
                GiftsItem item = mListViewItem.AddElmToList<GiftsItem>();
                item.FillSheetInfo(SheetList[i]);
            }
        }
        for (; i < 4; ++i)
        {
            GiftsItem item1 = mListViewItem.AddElmToList<GiftsItem>();
            if (item1 != null)
            {
                item1.FillSheetInfo(null);
            }
        }
    }

    /// <summary>
    /// 显示礼品包详细信息
    /// </summary>
    private void ShowGiftsInfo()
    {
        List<ShowItemInfo> ItemInfoList = Singleton<ItemShowManager>.GetInstance().GetItemInfoList();
        if (ItemInfoList == null)
        {
            return;
        }

        if (mListViewItem == null)
        {
            return;
        }

        // Unlike ShowSheetInfo, a missing right-hand object does not stop the list from being
        // filled.
        if (mRightObj != null)
        {
            if (ItemInfoList.Count > 4)
            {
                mRightObj.SetActive(true);
            }
            else
            {
                mRightObj.SetActive(false);
            }
        }

        mListViewItem.Clear();
        ShowButtonTitle();

        int i = 0;
        for (; i < ItemInfoList.Count; ++i)
        {
            if (ItemInfoList[i] != null)
            {
                GiftsItem item = mListViewItem.AddElmToList<GiftsItem>();
                if (item != null)
                {
                    item.FillGiftsInfo(ItemInfoList[i]);
                }
            }
        }
        for (; i < 4; ++i)
        {
            GiftsItem item1 = mListViewItem.AddElmToList<GiftsItem>();
            if (item1 != null)
            {
                item1.FillGiftsInfo(null);
            }
        }
    }

    private void ShowButtonTitle()
    {
        if (mDelegateButton != null)
        {
            string buttonName = Singleton<ItemShowManager>.GetInstance().GetButtonName();
            // Button text and title are string-table keys; empty ones fall back to Confirm and
            // Gift_Preview.
            if (buttonName != null && buttonName != "" &&buttonName != string.Empty )
            {
                mDelegateButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(buttonName);
            }
            else
            {
                mDelegateButton.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(ItemShowManager.Confirm);
            }
        }

        if (mTitle != null)
        {
            string titleName = Singleton<ItemShowManager>.GetInstance().GetTitle();
            if (titleName != null && titleName != "" && titleName != string.Empty)
            {
                mTitle.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(titleName);
            }
            else
            {
                mTitle.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(ItemShowManager.Gift_Preview);
            }
        }

        // Runs last so its Confirm text can replace the button text set above.
        SetButtonState();
    }

    private void OnButtonClicked()
    {
        // The callback runs first, and the window is closed in both branches.
        if (ItemShowManager.mButtonClicked != null)
        {
            ItemShowManager.mButtonClicked();
            OnButtonQuitClicked();
        }
        else
        {
            OnButtonQuitClicked();
        }
    }

    private void OnButtonQuitClicked()
    {
        GameUIManager.instance.ShowWindow("PGS_GiftsShow", false);
        // Restored to true so SetButtonState leaves the button text alone on later openings until
        // something sets IsDisable to false again.
        Singleton<ItemShowManager>.GetInstance().IsDisable = true;
    }
}

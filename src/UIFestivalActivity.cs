/*
 * Two festival screens share one flow: a scrollable column of up to five tab rows plus a rich-text
 * description, filled from FestivalManager's name, description and title lists. Awake clones a
 * hidden template row five times and registers for the festival-change event. OnShow, or that
 * event, rebuilds the visible tabs from GetNameList and selects one. A tab click maps the clicked
 * row's position among the visible tabs to the same index in the manager's lists.
 * UIFestivalActivity also fills a title label, while UIFestivalPanel has a close button instead.
 */
using System;
using UnityEngine;
using FenteDex;
using Common;
using System.Collections.Generic;

/// <summary>
/// Panel variant that fills both a content label ("rl1") and a title label ("r_tips"), with every
/// child path taken relative to the panel's own root.
/// </summary>
internal class UIFestivalActivity : TempPanelBase
{
    GameObject mPrefabTabItem = null;
    GameObject mTabListObj = null;
    /// <summary>
    /// Fixed pool size: only this many tab rows ever exist, so any name after the fifth in
    /// GetNameList gets no tab.
    /// </summary>
    const int cloneTabItemCount = 5;
    ExUIGrid mTab = null;
    ExUIDraggablePanel mUIDragTabPanel = null;
    /// <summary>
    /// Visible tabs in display order; position i here is the index used into the manager's
    /// description and title lists, so it is rebuilt whenever the name list is refreshed.
    /// </summary>
    QuickList<UIFestivalTabItem> mFestivalTabItemList = null;
    /// <summary>
    /// Every pooled row created in Awake, visible or hidden, kept for the panel's lifetime.
    /// </summary>
    QuickList<UIFestivalTabItem> mCloneItemTabList = null;
    ExUIRichLabel mActivitiyContentLabel = null;
    ExUIRichLabel mActivitiyTitleLbl = null;

    void Awake()
    {
        mFestivalTabItemList = new QuickList<UIFestivalTabItem>();
        mCloneItemTabList = new QuickList<UIFestivalTabItem>();
        ExUITab exUITab = null;
        mUIDragTabPanel = ObjectCommon.GetChildComponent<ExUIDraggablePanel>(base.gameObject, "type/sv");
        mTab = ObjectCommon.GetChildComponent<ExUIGrid>(base.gameObject, "type/sv/ExUIGrid");
        mTabListObj = ObjectCommon.GetChild(base.gameObject, "type/sv/ExUIGrid", false);
        // Without the grid there is nowhere to put clones, so Awake stops here: no tabs are built,
        // the labels are not looked up and the festival-change handler is never registered.
        if (mTabListObj == null)
        {
            return;
        }
        mPrefabTabItem = ObjectCommon.GetChild(base.gameObject, "type/sv/ExUIGrid/item", false);
        if (mPrefabTabItem != null)
        {
            exUITab = mPrefabTabItem.GetComponent<ExUITab>();
        }
        if(mPrefabTabItem != null)
        {
            // The template stays in the grid but hidden, so only the clones are laid out and
            // shown.
            mPrefabTabItem.SetActive(false);
        }
        for (int i = 0; i < cloneTabItemCount; i++)
        {
            // Each clone is instantiated from the template, which was just deactivated, so the
            // SetActive(true) below is what makes it visible.
            GameObject obj = NGUITools.AddChild(mTabListObj,mPrefabTabItem);
            if(obj != null)
            {
                obj.SetActive(true);
                exUITab = obj.GetComponent<ExUITab>();
                if (null!= exUITab )
                {
                    // Every clone routes its click to OnTabItemClick, which gets the clicked
                    // GameObject and looks up the UIFestivalTabItem added on the next line.
                    exUITab.OnTabClick = new ExUITab.DelegateWithParam(OnTabItemClick);
                }
                UIFestivalTabItem item = obj.AddComponent<UIFestivalTabItem>();
                mCloneItemTabList.Add(item);
            }
        }

        mActivitiyContentLabel = ObjectCommon.GetChildRichLabel(base.gameObject, "rl1");
        if (mActivitiyContentLabel != null)
        {
            mActivitiyContentLabel.text = string.Empty;
        }
        mActivitiyTitleLbl = ObjectCommon.GetChildRichLabel(base.gameObject, "r_tips");
        if(mActivitiyTitleLbl != null)
        {
            mActivitiyTitleLbl.text = string.Empty;
        }
        // Paired with the RemoveProcessFunction in OnRemove rather than with OnShow and OnClose.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFestivalChange, OnFestivalChange);
    }

    //打开界面需要显示的内容
    public override  void OnShow(object showParam = null)
    {
        // A null festival list means there is nothing to show: the else branch hides every pooled
        // row and blanks both labels.
        if (Singleton<FestivalManager>.GetInstance().mFestList != null)
        {
            RefreshTabList(Singleton<FestivalManager>.GetInstance().GetNameList());
            // Optional open arguments stored under the window key; when present, the first string
            // is the tab index to open on, e.g. ["2"] selects the third visible tab.
            List<System.String> srvOpenData = GameUIManager.instance.GetShowArgs("PAs_HolidayActivity") as List<System.String>;
            if (srvOpenData != null)
            {
                if (srvOpenData.Count >= 1)
                {
                    int index = 0;
                    try
                    {
                        // If the string is not a number, the exception is logged and index keeps
                        // its initial 0, so the first festival is shown.
                        index = System.Convert.ToInt32(srvOpenData[0]);
                       
                    }
                    catch (System.Exception e)
                    {
                        DebugLog.LogException(e.Message.ToString());
                    }

                    // The tab is highlighted only when index falls within the visible tabs.
                    if (mFestivalTabItemList.Count > index && mFestivalTabItemList[index] != null)
                    {
                        ExUITab tab = mFestivalTabItemList[index].GetComponent<ExUITab>();
                        if (tab != null)
                        {
                            tab.pressed = true;
                        }
                    }
                    // The labels are filled directly from the index rather than through the tab's
                    // click handler.
                    RefreshTabContent(index);
                }
                // The arguments are removed even when the list held no entries, so they apply to
                // this open only.
                GameUIManager.instance.RemoveShowArgs("PAs_HolidayActivity");
            }
            else
            {
                SelectFirstItem();
            }
        }
        else
        {
            // Loops over the fixed pool size, so it relies on Awake having created all five
            // clones.
            for (int i = 0; i < cloneTabItemCount; ++i)
            {
                mCloneItemTabList[i].gameObject.SetActive(false);
            }
            if (mActivitiyContentLabel != null)
            {
                mActivitiyContentLabel.text = string.Empty;
            }
            if(mActivitiyTitleLbl != null)
            {
                mActivitiyTitleLbl.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Clicks on objects without a UIFestivalTabItem are ignored; otherwise the row's position
    /// decides which festival is shown.
    /// </summary>
    void OnTabItemClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        UIFestivalTabItem tabItem = go.GetComponent<UIFestivalTabItem>();
        if ( tabItem == null)
        {
            return;
        }
        showContentInfo(tabItem);
    }

    //节日状态发生改变，开始或者结束，需要刷新界面
    void OnFestivalChange(ClientEvent eve)
    {
        // Parameter 0 is a festival id. An id of 0 is ignored, and any other id rebuilds the whole
        // tab list and reselects the first tab, replacing the current selection.
        UInt32 nId = 0;
        eve.GetParameterUInt32(ref nId, 0);
        if (nId == 0)
        {
            return;
        }
        if (Singleton<FestivalManager>.GetInstance().mFestList != null)
        {
            RefreshTabList(Singleton<FestivalManager>.GetInstance().GetNameList());
            SelectFirstItem();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Finds the clicked row by reference among the visible tabs and uses its position i as the
    /// index into GetDesContentList and GetLNameList; a row that is not in the visible list changes
    /// nothing.
    /// </summary>
    void showContentInfo(UIFestivalTabItem item)
    {
        for(int i = 0;i < mFestivalTabItemList.Count;i++)
        {
            if(item == mFestivalTabItemList[i])
            {
                // The index only lines up if the manager's description and title lists are in the
                // same order as GetNameList.
                if(Singleton<FestivalManager>.GetInstance().mFestList != null && Singleton<FestivalManager>.GetInstance().mFestList.Count > 0)
                {
                    if (mActivitiyContentLabel != null)
                    {
                        mActivitiyContentLabel.text = Singleton<FestivalManager>.GetInstance().GetDesContentList()[i];
                    }
                    if(mActivitiyTitleLbl != null)
                    {
                        mActivitiyTitleLbl.text = Singleton<FestivalManager>.GetInstance().GetLNameList()[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the first min(count, 5) pooled rows with the names in order and hides the rest. For
    /// example, 3 names show rows 0-2 and hide rows 3-4, while 7 names show all five rows and leave
    /// the last two names out. A null list leaves the previous tabs as they were.
    /// </summary>
    void RefreshTabList(List<string> tabList)
    {
        if (tabList == null)
        {
            return;
        }
        mFestivalTabItemList.Clear();
        int count = tabList.Count;
        for (int i = 0; i < cloneTabItemCount; i++)
        {
            // A null pooled row is neither shown nor added to the visible list.
            if (mCloneItemTabList[i] == null)
            {
                continue;
            }
            if (i < count)
            {
                mCloneItemTabList[i].gameObject.SetActive(true);
                mCloneItemTabList[i].SetTabLabelInfo(tabList[i]);
                mFestivalTabItemList.Add(mCloneItemTabList[i]);
            }
            else
            {
                mCloneItemTabList[i].gameObject.SetActive(false);
            }
        }
        // Visibility has just changed, so the grid is re-laid out and the scroll view reset after
        // every rebuild.
        ResetListPosition();
    }

    //根据索引更新对应活动信息页面显示
    void RefreshTabContent(int index)
    {
        // Only checks that the festival list is non-empty; index must also be within the
        // description and title lists, or the indexer throws.
        if(Singleton<FestivalManager>.GetInstance().mFestList!=null && Singleton<FestivalManager>.GetInstance().mFestList.Count > 0)
        {
            if (mActivitiyContentLabel != null)
            {
                mActivitiyContentLabel.text = Singleton<FestivalManager>.GetInstance().GetDesContentList()[index];
            }
            if (mActivitiyTitleLbl != null)
            {
                mActivitiyTitleLbl.text = Singleton<FestivalManager>.GetInstance().GetLNameList()[index];
            }
        }
    }

    void ResetListPosition()
    {
        if (mTab != null)
        {
            mTab.Reposition();
        }
        if (mUIDragTabPanel != null)
        {
            mUIDragTabPanel.ResetPosition();
        }
    }


    //选中第一条页签
    void SelectFirstItem()
    {
        // With no visible tabs both labels are cleared, so text from an earlier festival is not
        // left on screen.
        if (mFestivalTabItemList.Count > 0 && mFestivalTabItemList[0] != null)
        {
            ExUITab tab = mFestivalTabItemList[0].GetComponent<ExUITab>();
            if (tab != null)
            {
                tab.pressed = true;
            }
            RefreshTabContent(0);
        }
        else
        {
            if (mActivitiyContentLabel != null)
            {
                mActivitiyContentLabel.text = string.Empty;
            }
            if (mActivitiyTitleLbl != null)
            {
                mActivitiyTitleLbl.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Unregisters the handler added in Awake; afterwards both lists are null, so OnShow and
    /// OnClose must not run again on this instance.
    /// </summary>
    public override  void OnRemove()
    {
        mTab = null;
        mUIDragTabPanel = null;
        mActivitiyContentLabel = null;
        mActivitiyTitleLbl = null;
        mPrefabTabItem = null;
        mTabListObj = null;
        mFestivalTabItemList.Clear();
        mFestivalTabItemList = null;
        mCloneItemTabList.Clear();
        mCloneItemTabList = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFestivalChange, OnFestivalChange);
    }
    /// <summary>
    /// Calls ClearItem on every pooled row, visible or hidden; the rows stay in the pool for the
    /// next OnShow.
    /// </summary>
    public override void OnClose()
    {
        for (int i = 0; i < cloneTabItemCount; ++i)
        {
            if(mCloneItemTabList[i] == null)
            {
                continue;
            }
            mCloneItemTabList[i].ClearItem();
        }
    }
}

/// <summary>
/// Component added to each cloned row; it holds the row's rich label and writes the festival name
/// into it.
/// </summary>
class UIFestivalTabItem : UIIconBase
{
    ExUIRichLabel mTabLabel = null;

    void Awake()
    {
        ExUITab exUITab = gameObject.GetComponent<ExUITab>();
        if (exUITab != null)
        {
            // Switches off the tab's label recoloring for this row.
            exUITab.IsChangeLabelColor = false;
        }
        mTabLabel = ObjectCommon.GetChildRichLabel(gameObject, "rl1");
        GameObject prompt = ObjectCommon.GetChild(gameObject, "prompt", false);
        if(prompt != null)
        {
            // The row's "prompt" child is hidden as soon as the row wakes.
            prompt.SetActive(false);
        }
    }

    protected override void OnIconDestroy()
    {
        mTabLabel = null;
        // Drops the label reference before the base cleanup runs.
        base.OnIconDestroy();                                                                                                  
    }

    public void SetTabLabelInfo(string tabTitel)
    {
        if (mTabLabel != null)
        {
            mTabLabel.text = tabTitel;
        }
        else
        {
            // A missing "rl1" child leaves the tab blank and is logged as an error instead of
            // throwing.
            DebugLog.LogError("mTabLabel is not exsit");
        }
    }
}
/// <summary>
/// Window variant of the same festival tabs: child paths sit under "Anchor/Window", there is no
/// title label, and the "b1" button is wired to OnClickCloseButton.
/// </summary>
public class UIFestivalPanel : GameUIPanelBase
{
    GameObject mPrefabTabItem = null;
    GameObject mTabListObj = null;
    const int cloneTabItemCount = 5;
    ExUIGrid mTab = null;
    ExUIDraggablePanel mUIDragTabPanel = null;
    QuickList<FestivalTabItem> mFestivalTabItemList = null;
    QuickList<FestivalTabItem> mCloneItemTabList = null;
    ExUIRichLabel mActivitiyContentLabel = null;

    void Awake()
    {
        mFestivalTabItemList = new QuickList<FestivalTabItem>();
        mCloneItemTabList = new QuickList<FestivalTabItem>();

        GameObject bg = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (bg == null)
        {
            // Without "Anchor/Window", Awake stops before the close button, tabs, content label
            // and event handler are set up.
            return;
        }
        GameObject closeObj = ObjectCommon.GetChild(bg, "b1", false);
        if (closeObj != null)
        {
            UIEventListener btnlisten = UIEventListener.Get(closeObj);
            if (null != btnlisten)
            {
                btnlisten.onClick = OnClickCloseButton;
            }
        }
        ExUITab exUITab = null;
        mUIDragTabPanel = ObjectCommon.GetChildComponent<ExUIDraggablePanel>(bg, "list/sv");
        mTab = ObjectCommon.GetChildComponent<ExUIGrid>(bg, "list/sv/ExUIGrid");
        mTabListObj = ObjectCommon.GetChild(bg, "list/sv/ExUIGrid",false);
        if (mTabListObj == null)
        {
            return;
        }
        mPrefabTabItem = ObjectCommon.GetChild(bg, "list/sv/ExUIGrid/item", false);
        if (mPrefabTabItem != null)
        {
            exUITab = mPrefabTabItem.GetComponent<ExUITab>();
        }
        if(mPrefabTabItem != null)
        {
            mPrefabTabItem.SetActive(false);
        }
        for (int i = 0; i < cloneTabItemCount; i++)
        {
            // closeObj is reused here to hold each new clone; the close button's listener was
            // already attached above.
            closeObj = NGUITools.AddChild(mTabListObj, mPrefabTabItem);
            if (null != closeObj)
            {
                closeObj.SetActive(true);
                exUITab = closeObj.GetComponent<ExUITab>();
                if (null != exUITab)
                {
                    exUITab.OnTabClick = new ExUITab.DelegateWithParam(OnTabItemClick);
                }
                FestivalTabItem item = closeObj.AddComponent<FestivalTabItem>();
                mCloneItemTabList.Add(item);
            }
        }
        mActivitiyContentLabel = ObjectCommon.GetChildRichLabel(bg, "rl1");
        if (mActivitiyContentLabel != null)
        {
            mActivitiyContentLabel.text = string.Empty;
        }
        // Paired with the RemoveProcessFunction in OnRemove, as in UIFestivalActivity.
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GEFestivalChange, OnFestivalChange);
    }

    //打开界面需要显示的内容
    public override  void OnShow(object showParam = null)
    {
        if (Singleton<FestivalManager>.GetInstance().mFestList != null)
        {
            RefreshTabList(Singleton<FestivalManager>.GetInstance().GetNameList());
            List<System.String> srvOpenData = GameUIManager.instance.GetShowArgs("PAs_HolidayActivity") as List<System.String>;
            if (srvOpenData != null)
            {
                if (srvOpenData.Count >= 1)
                {
                    int index = 0;
                    try
                    {
                        // A non-numeric argument is dropped without logging, and index stays 0.
                        index = System.Convert.ToInt32(srvOpenData[0]);
                        
                    }
                    catch (System.Exception)
                    {
                    }

                    if (mFestivalTabItemList.Count > index && mFestivalTabItemList[index] != null)
                    {
                        ExUITab tab = mFestivalTabItemList[index].GetComponent<ExUITab>();
                        if (tab != null)
                        {
                            tab.pressed = true;
                        }
                    }
                    RefreshTabContent(index);
                }
                GameUIManager.instance.RemoveShowArgs("PAs_HolidayActivity");
            }
            else
            {
                SelectFirstItem();
            }
        }
        else
        {
            for (int i = 0; i < cloneTabItemCount; ++i)
            {
                mCloneItemTabList[i].gameObject.SetActive(false);
            }
            if (mActivitiyContentLabel != null)
            {
                mActivitiyContentLabel.text = string.Empty;
            }
        }
    }

    void OnTabItemClick(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        FestivalTabItem tabItem = go.GetComponent<FestivalTabItem>();
        if ( tabItem == null)
        {
            return;
        }
        showContentInfo(tabItem);
    }

    /// <summary>
    /// Same rule as UIFestivalActivity: id 0 is ignored, and any other id rebuilds the tabs and
    /// selects the first one.
    /// </summary>
    void OnFestivalChange(ClientEvent eve)
    {
        UInt32 nId = 0;
        eve.GetParameterUInt32(ref nId, 0);
        if (nId == 0)
        {
            return;
        }
        if (Singleton<FestivalManager>.GetInstance().mFestList != null)
        {
            RefreshTabList(Singleton<FestivalManager>.GetInstance().GetNameList());
            SelectFirstItem();
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Same position lookup as the other panel, but only the content label is filled.
    /// </summary>
    void showContentInfo(FestivalTabItem item)
    {
        for(int i = 0;i < mFestivalTabItemList.Count;i++)
        {
            if(item == mFestivalTabItemList[i])
            {
                if(Singleton<FestivalManager>.GetInstance().mFestList != null && Singleton<FestivalManager>.GetInstance().mFestList.Count > 0)
                {
                    if (mActivitiyContentLabel != null)
                    {
                        mActivitiyContentLabel.text = Singleton<FestivalManager>.GetInstance().GetDesContentList()[i];
                    }
                }
            }
        }
    }

    void RefreshTabList(List<string> tabList)
    {
        if (tabList == null)
        {
            return;
        }
        mFestivalTabItemList.Clear();
        int count = tabList.Count;
        for (int i = 0; i < cloneTabItemCount; i++)
        {
            if (mCloneItemTabList[i] == null)
            {
                continue;
            }
            if (i < count)
            {
                mCloneItemTabList[i].gameObject.SetActive(true);
                mCloneItemTabList[i].SetTabLabelInfo(tabList[i]);
                mFestivalTabItemList.Add(mCloneItemTabList[i]);
            }
            else
            {
                mCloneItemTabList[i].gameObject.SetActive(false);
            }
        }
        ResetListPosition();
    }

    void RefreshTabContent(int index)
    {
        if(Singleton<FestivalManager>.GetInstance().mFestList!=null && Singleton<FestivalManager>.GetInstance().mFestList.Count > 0)
        {
            if (mActivitiyContentLabel != null)
            {
                mActivitiyContentLabel.text = Singleton<FestivalManager>.GetInstance().GetDesContentList()[index];
            }
        }
    }

    void ResetListPosition()
    {
        if (mTab != null)
        {
            mTab.Reposition();
        }
        if (mUIDragTabPanel != null)
        {
            mUIDragTabPanel.ResetPosition();
        }
    }


    //选中第一条页签
    void SelectFirstItem()
    {
        if (mFestivalTabItemList.Count > 0 && mFestivalTabItemList[0] != null)
        {
            ExUITab tab = mFestivalTabItemList[0].GetComponent<ExUITab>();
            if (tab != null)
            {
                tab.pressed = true;
            }
            RefreshTabContent(0);
        }
        else
        {
            if (mActivitiyContentLabel != null)
            {
                mActivitiyContentLabel.text = string.Empty;
            }
        }
    }

    public override  void OnRemove()
    {
        mTab = null;
        mUIDragTabPanel = null;
        mActivitiyContentLabel = null;
        mPrefabTabItem = null;
        mTabListObj = null;
        mFestivalTabItemList.Clear();
        mFestivalTabItemList = null;
        mCloneItemTabList.Clear();
        mCloneItemTabList = null;
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GEFestivalChange, OnFestivalChange);
    }
    public override void OnClose()
    {
        for (int i = 0; i < cloneTabItemCount; ++i)
        {
            if(mCloneItemTabList[i] == null)
            {
                continue;
            }
            mCloneItemTabList[i].ClearItem();
        }
    }

    void OnClickCloseButton(GameObject go)
    {
        // Uses the same window key as the open arguments read in OnShow, passing false as the
        // second argument.
        GameUIManager.instance.ShowWindow("PAs_HolidayActivity", false, null, null); 
    }
}

/// <summary>
/// Same as UIFestivalTabItem, except that the "prompt" child is left as it is.
/// </summary>
public class FestivalTabItem : UIIconBase
{
    ExUIRichLabel mTabLabel = null;

    void Awake()
    {
        ExUITab exUITab = gameObject.GetComponent<ExUITab>();
        if (exUITab != null)
        {
            exUITab.IsChangeLabelColor = false;
        }
        mTabLabel = ObjectCommon.GetChildRichLabel(gameObject, "rl1");
    }

    protected override void OnIconDestroy()
    {
        mTabLabel = null;
        base.OnIconDestroy();                                                                                                  
    }

    public void SetTabLabelInfo(string tabTitel)
    {
        if (mTabLabel != null)
        {
            mTabLabel.text = tabTitel;
        }
        else
        {
            DebugLog.LogError("mTabLabel is not exsit");
        }
    }
}

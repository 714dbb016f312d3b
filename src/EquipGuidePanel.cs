/*
 * Shows the equipment guide: three tabs pick an equipment tier, each page lists the equipment of
 * one level entry from EquipeGuideManager, and previous/next buttons move between pages. OnShow
 * prepares the guide data, then reads optional show arguments (tab index, page, item type) and
 * presses a tab. When a tab is clicked, its handler sets mTabType and runs OnTabSelected. That
 * recomputes the pager and calls FillData, which calls SetPage to rebuild the list. mPageInfo,
 * mCurrentPage, mCurrentSelectItem and mType are shared between these steps: SetPage sets the
 * selection from mType, and FillData uses mCurrentPage once and then resets it to 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using T3Sheets;
using FenteDex;

/// <summary>
/// 装备指南界面
/// </summary>
public class EquipGuidePanel : GameUIPanelBase
{
    //一页显示物品的数量
    private const int SHOW_ITEM_NUMBER = 1;
    //页信息
    private FenteDex.PageInfo mPageInfo = new FenteDex.PageInfo();
    //当前页
    private int mCurrentPage;
    //当前选择物品
    private int mCurrentSelectItem;
    //当前选择tab类型
    private EquipItemType mTabType;
    //物品类型
    private string mType = string.Empty;
    //路径节点的显示
    private ExUIRichLabel mLevelDecLabel;
    //紫色装备Tab
    private ExUITab mTabPurple;
    //橙色装备Tab
    private ExUITab mTabOrange;
    //神装Tab
    private ExUITab mTabGod;
    //装备列表
    private ExUIListViewTest mEquipGuideList;
    //显示物品个数的标签
    private UILabel mItemUILabel;

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void Awake()
    {
        // Each lookup depends on the one before. If Anchor/Window, lv1, lv2 or lv3 is missing,
        // Awake stops there and every widget found after that point stays null; the widget fields
        // are null-checked wherever they are used.
        UnityEngine.GameObject anchor = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        if (anchor == null)
        {
            return;
        }

        UnityEngine.GameObject lv1 = ObjectCommon.GetChild(anchor, "lv1", false);
        if (lv1 == null)
        {
            return;
        }

        ExUIButton closeBtn = ObjectCommon.GetChildExUIButton(lv1, "b_quit");
        if (closeBtn != null)
        {
            closeBtn.OnButtonClick = OnClickCloseButton;
        }

        mLevelDecLabel = ObjectCommon.GetChildRichLabel(lv1, "rl1");
        if (mLevelDecLabel != null)
        {
            // Stays empty until SetPage writes the level description of the page being shown.
            mLevelDecLabel.text = string.Empty;
        }

        UnityEngine.GameObject lv2 = ObjectCommon.GetChild(anchor, "lv2", false);
        if (lv2 == null)
        {
            return;
        }

        mTabPurple = ObjectCommon.GetChildExUITab(lv2, "it0");
        if (mTabPurple != null)
        {
            mTabPurple.OnClickHandler = OnClickPurpleTab;
        }

        mTabOrange = ObjectCommon.GetChildExUITab(lv2, "it1");
        if (mTabOrange != null)
        {
            mTabOrange.OnClickHandler = OnClickOrangeTab;
        }


        mTabGod = ObjectCommon.GetChildExUITab(lv2, "it2");
        if (mTabGod != null)
        {
            mTabGod.OnClickHandler = OnClickGodTab;
        }

        UnityEngine.GameObject lv3 = ObjectCommon.GetChild(anchor, "lv3", false);
        if (lv3 == null)
        {
            return;
        }

        ExUIButton preBtn = ObjectCommon.GetChildExUIButton(lv3, "b_shang");
        if (preBtn != null)
        {
            preBtn.OnButtonClick = OnButtonPrePageClicked;

        }

        ExUIButton nextBtn = ObjectCommon.GetChildExUIButton(lv3, "b_xia");
        if (nextBtn != null)
        {
            nextBtn.OnButtonClick = OnButtonNextPageClicked;
        }

        mItemUILabel = ObjectCommon.GetChildUILabel(lv3, "l1");

        mEquipGuideList = ObjectCommon.GetChildExUIListViewTest(lv3, "sv/ExUIGrid/ExUIDragPanelContents/mission");
    }
    
    /// <summary>
    /// 界面显示时的显示数据
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        // The guide lists the equipment of the user's role.
        FenteDex.Singleton<EquipeGuideManager>.GetInstance().initEquipGuide();
        // Uses whatever mTabType currently holds; the tab click handlers run ComputePage again for
        // the tab they select.
        ComputePage();
            
        // The optional arguments are: index 0 is the tab (0 purple, 1 orange, 2 god, anything else
        // purple), index 1 is the page to open, and index 2 is the item type text that
        // SelectItemIndex matches. Without arguments the purple tab is pressed.
        List<string> showArgs = GameUIManager.instance.GetShowArgs("PEG_EquipGuide") as List<string>;

        if (showArgs == null)
        {
            if (mTabPurple != null)
            {
                mTabPurple.pressed = true;
            }
        }
        else
        {
            // Page and type are read only when all three arguments are present. With one or two
            // arguments, mCurrentPage keeps its current value, which FillData has left at 0.
            if (showArgs.Count >= 3)
            {
                if (!string.IsNullOrEmpty(showArgs[1]) )
                {
                    try 
                    {
                        // A non-numeric or out-of-range string throws and is logged, leaving
                        // mCurrentPage unchanged. For example, arguments {"1", "3", t} open page
                        // index 3 of the orange tab (shown as 4/n) and select the first item whose
                        // type text is t.
                        mCurrentPage = Convert.ToInt32(showArgs[1]);
                    }
                    catch (Exception e)
                    {
                        DebugLog.LogException(e.Message.ToString());
                    }

                    if (!string.IsNullOrEmpty(showArgs[2]))
                    {
                        mType = showArgs[2];
                    }

                }
                else
                {
                    // An empty page argument resets both page and selection to the start; mType
                    // keeps its previous value.
                    mCurrentPage = 0;
                    mCurrentSelectItem = 0;
                }
                
            }

            if (showArgs.Count >= 1)
            {
                int resIndex = 0;
                try
                {
                    // If parsing fails, resIndex stays 0 and the purple tab is pressed.
                    resIndex = Convert.ToInt32(showArgs[0]);
                }
                catch (Exception e)
                {
                    DebugLog.LogException(e.Message.ToString());
                }
                
                switch (resIndex)
                {
                    case 0:
                        {
                            if (mTabPurple != null)
                            {
                                mTabPurple.pressed = true;
                            }
                        }
                        break;
                    case 1:
                        {
                            if (mTabOrange != null)
                            {
                                mTabOrange.pressed = true;
                            }
                        }
                        break;
                    case 2:
                        {
                            if (mTabGod != null)
                            {
                                mTabGod.pressed = true;
                            }
                        }
                        break;
                    default:
                        {
                            if (mTabPurple != null)
                            {
                                mTabPurple.pressed = true;
                            }
                        }
                        break;
                }
                
            }
            // The arguments are removed once read, so a later open that finds none falls back to
            // the purple tab.
            GameUIManager.instance.RemoveShowArgs("PEG_EquipGuide");
        }

    }

    /// <summary>
    /// 计算页
    /// </summary>
    void ComputePage()
    {
        // mPageInfo is null after OnRemove; recreating it here lets the panel be paged again when
        // it is next shown.
        if (mPageInfo == null)
        {
            mPageInfo = new FenteDex.PageInfo();
        }
        int itemCount = FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetLevelListCount(mTabType);
        // With one item per page, a tab with 5 level entries spans 5 pages, which SetPage shows as
        // 1/5 through 5/5.
        mPageInfo.Init( itemCount, SHOW_ITEM_NUMBER );
    }
    
    /// <summary>
    /// "上页"按钮点击事件
    /// </summary>
    void OnButtonPrePageClicked()
    {
        if (mPageInfo == null)
        {
            return;
        }
        // When PageUpCheck returns true, the message for that code is shown and the page stays as
        // it is.
        if ( mPageInfo.PageUpCheck() )
        {
            FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_HEAD");
            return;
        }
        // The pager moves first so that GetPageIndex returns the new page for SetPage. The first
        // row is then selected instead of the row SetPage matched by type.
        mPageInfo.PageUp();
        SetPage(mPageInfo.GetPageIndex());
        if (mEquipGuideList != null)
        {
            mEquipGuideList.Select(0);
        }
    }
    
    /// <summary>
    /// “下页”按钮点击事件
    /// </summary>
    void OnButtonNextPageClicked()
    {
        if (mPageInfo == null)
        {
            return;
        }
        
        // Mirrors the previous-page handler: PageDownCheck returning true stops here with a
        // message; otherwise the pager advances and the new page is rebuilt with its first row
        // selected.
        if (mPageInfo.PageDownCheck())
        {
            FenteDex.RSingleton<MessageCodeMgr>.GetInstance().ShowMessage("CONSIGN_PAGE_TAIL");
            return;
        }
        mPageInfo.PageDown();
        SetPage(mPageInfo.GetPageIndex());
        if (mEquipGuideList != null)
        {
            mEquipGuideList.Select(0);
        }
    }
    
    /// <summary>
    /// 填充数据，显示上次打开界面时所选页
    /// </summary>
    void FillData()
    {
        
        if (mPageInfo != null)
        {
            // Keeps the pager in step with the page being shown, so later previous/next clicks
            // move on from it.
            mPageInfo.PageTo( mCurrentPage );
        }

        // SetPage overwrites mCurrentSelectItem with the index matched by mType before the Select
        // call below reads it.
        SetPage(mCurrentPage);
        if (mEquipGuideList != null)
        {
            mEquipGuideList.Select(mCurrentSelectItem);
        }
        // The requested page applies only to this fill; later tab switches start from page 0.
        mCurrentPage = 0;
        
        
    }

    /// <summary>
    /// 页内容初始化
    /// </summary>
    /// <param name="Index"></param>
    void SetPage(int Index)
    {
        // Without a list view nothing can be shown, so the counter reads 0/0.
        if (mEquipGuideList == null)
        {
            if (null != mItemUILabel)
            {
                mItemUILabel.text = "0/0";
            }
            return;
        }

        mEquipGuideList.Clear();
       
        int count = FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetLevelListCount(mTabType); ;
        // Pages are shown 1-based against the level count: Index 2 on a tab with 6 level entries
        // shows 3/6.
        int page = Index + 1;
        if (mItemUILabel != null)
        {
            mItemUILabel.text = string.Format("{0}/{1}", page, count);
        }

        string levelDesc = string.Empty;
        // GetEquipList returns the equipment names for this level entry and writes its description
        // into levelDesc. If it returns null, the list stays cleared while the counter has already
        // been updated.
        List<string> equitList = FenteDex.Singleton<EquipeGuideManager>.GetInstance().GetEquipList(mTabType, Index, ref levelDesc);

        if (equitList == null)
        {
            return;
        }

        if (mLevelDecLabel != null)
        {
            // The description is followed by the static string stored under the key Lvl.
            mLevelDecLabel.text = string.Format("{0}{1}", levelDesc, T3StringManager.StringManagerParser.instance().GetStaticStringVal("Lvl"));
        }
        
        for (int i = 0; i < equitList.Count; i++)
        {
            // One row is added per name, and each row fills itself from its name through DataInit.
            EquipGuideItem item = mEquipGuideList.AddElmToList<EquipGuideItem>();
            if (item != null)
            {
                item.DataInit(equitList[i]);
            }
        }

        // Stored so that FillData can select the row matching the requested type.
        mCurrentSelectItem = SelectItemIndex(equitList);
       
    }

    /// <summary>
    /// 定位到指定物品的index
    /// </summary>
    /// <returns></returns>
    public int SelectItemIndex(List<string> mEquipList)
    {
        // Returns the index of the first name whose item sheet's m_ItemType text equals mType, or
        // 0 when nothing matches. Names that are null or have no item sheet are skipped. For
        // example, with names a, b, c where only c's type text equals mType, the result is 2.
        if (mEquipList == null)
        {
            return 0;
        }
        if (mType == null)
        {
            return 0;
        }

        for (int i = 0; i < mEquipList.Count; i++)
        {
            if (mEquipList[i] == null)
            {
                continue;
            }

            ItemSheet itemInfo = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mEquipList[i]);
            if (itemInfo == null)
            {
                continue;
            }

            if (itemInfo.m_ItemType.ToString() == mType)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// 点击紫色装备菜单
    /// </summary>
    void OnClickPurpleTab()
    {
        // Each tab starts at its first page. mTabType must be set before OnTabSelected runs,
        // because ComputePage and SetPage read it.
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }

        mTabType = EquipItemType.purple_equip;
        OnTabSelected();
    }
    /// <summary>
    /// 点击橙色装备菜单
    /// </summary>
    void OnClickOrangeTab()
    {
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }

        mTabType = EquipItemType.orange_equip;
        OnTabSelected();
    }
    /// <summary>
    /// 点击神装装备菜单
    /// </summary>
    void OnClickGodTab()
    {
        if (mPageInfo != null)
        {
            mPageInfo.ResetPageIndex();
        }

        mTabType =  EquipItemType.god_equip;
        OnTabSelected();
    }

    /// <summary>
    /// 菜单被选中的处理
    /// </summary>
    void OnTabSelected()
    {
        // The pager must be recomputed for the new tab's level count before FillData pages into
        // it.
        ComputePage();
        switch (mTabType)
        {
            case EquipItemType.purple_equip:
            	break;
            case EquipItemType.orange_equip:
            	break;
            case EquipItemType.god_equip:
            	break;
            default:
            	break;
        }
        FillData();
    }
    
    /// <summary>
    /// 移除UI时，清除所有数据
    /// </summary>
    public override void OnRemove()
    {
        if (mPageInfo != null)
        {
            // After this, ComputePage has to rebuild the pager on the next show. SetPage falls
            // back to the 0/0 counter, since no shown code looks the list view up again outside
            // Awake.
            mPageInfo = null;
        }
        if (mEquipGuideList != null)
        {
            mEquipGuideList.Clear();
            mEquipGuideList = null;
        }
        
    }
    
    /// <summary>
    /// 点击关闭按钮的处理
    /// </summary>
    void OnClickCloseButton()
    {
        GameUIManager.instance.ShowWindow("PEG_EquipGuide", false);
    }

    public override void OnClose()
    {
       // Resets the pager's state when the panel closes.
       mPageInfo.Clear();
    }
}

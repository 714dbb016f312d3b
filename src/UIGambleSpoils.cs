/*
 * Lists the loot reported by the gamble manager. Each entry becomes a copy of a hidden row
 * template, filled by a ChildItem, then laid out by the grid, with the scroll position reset.
 * OnShow builds the rows and OnClose destroys them, so each show rebuilds the list from the
 * current loot. ChildItem fills the name, class colour, level, role limits, quantity and an item
 * icon whose click opens a tooltip, and a static field makes the row tabs act as one selection
 * group.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using FenteDex;
using T3Sheets;

public class UIGambleSpoils : GameUIPanelBase
{
    #region Layer1
    private GameObject mWindow;
    private ExUIDraggablePanel dragPanel;
    private ExUIGrid grid;
    /// <summary>
    /// Row template, hidden in Awake; clones are created under its parent.
    /// </summary>
    private GameObject itTemplate;
    private GameObject itTemplateParent;
    /// <summary>
    /// Clones made by the last OnShow, destroyed in OnClose.
    /// </summary>
    private List<GameObject> clone;
    #endregion

    #region layer2
    /// <summary>
    /// Helpers for the current rows, kept in the same order as clone and the loot list.
    /// </summary>
    private List<ChildItem> childItem = new List<ChildItem>();
    #endregion

    #region mono
    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        ExUIButton btn = ObjectCommon.GetChildExUIButton(mWindow, "pack/b_quxiao");
        if (btn != null)
        {
            btn.OnButtonClick = OnClickCloseButton;
        }

        dragPanel = ObjectCommon.GetChildComponent<ExUIDraggablePanel>(mWindow, "pack/sv");
        grid = ObjectCommon.GetChildComponent<ExUIGrid>(mWindow, "pack/sv/ExUIGrid");
        itTemplate = ObjectCommon.GetChild(mWindow, "pack/sv/ExUIGrid/it0");
        if (itTemplate != null)
        {
            itTemplateParent = itTemplate.transform.parent.gameObject;
            itTemplate.SetActive(false);
        }
    }

    public override void OnShow(object showParam = null)
    {
        // With no gamble manager, no rows are built and clone keeps its previous value.
        if (Singleton<GameClient>.GetInstance().gambleManger == null)
            return;
        List<SlootItem> lootList = Singleton<GameClient>.GetInstance().gambleManger.getLootList();
        clone = new List<GameObject>();
        childItem.Clear();
        for (int i = 0; i < lootList.Count; i++)
        {
            // Clones start inactive because the template is hidden, so each one is activated after
            // Init.
            GameObject itClone = NGUITools.AddChild(itTemplateParent, itTemplate);
            ChildItem tmpChild = new ChildItem();
            tmpChild.Init(itClone, dragPanel, lootList[i].getSheetId(), lootList[i].getQuantity());
            childItem.Add(tmpChild);
            clone.Add(itClone);
            childItem[i].getParent().SetActive(true);
        }
        // Reposition runs once, after all rows exist, so the grid lays them out together.
        if (grid != null)
        {
            grid.Reposition();
        }
        if (dragPanel != null)
        {
            dragPanel.ResetPosition();
        }
    }

    public override void OnRemove()
    { }

    /// <summary>
    /// Destroys every clone from the last show; childItem is cleared only at the next OnShow.
    /// </summary>
    public override void OnClose()
    {
        if (clone == null)
            return;
        for (int i = 0; i < clone.Count; i++)
        {
            UnityEngine.Object.Destroy(clone[i]);
        }
        clone.Clear();
    }
    #endregion

    #region innerMethod

    private void OnClickCloseButton()
    {
        GameUIManager.instance.ShowWindow("PCt_Capture", false);
    }
    #endregion

    /// <summary>
    /// Fills one loot row and handles its item and tab clicks; there is one instance per clone.
    /// </summary>
    private class ChildItem
    {

        #region mono
        /// <summary>
        /// Returns before filling anything if the row is null or any of seven labels is missing; in
        /// the second case mParent is already set, so OnShow still activates the row, unfilled.
        /// </summary>
        public void Init(GameObject goParent, ExUIDraggablePanel dragPanel, uint sheetId, int quantity)
        {
            if (goParent == null)
            {
                return;
            }
            mSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(sheetId);
            mParent = goParent;
            GameObject itemGo = null;

            mLabelStaLevel = ObjectCommon.GetChildUILabel(mParent, "$l2");
            mLabelStaRole = ObjectCommon.GetChildUILabel(mParent, "$l3");
            mLabelName = ObjectCommon.GetChildUILabel(mParent, "l1");
            mLabelLevel = ObjectCommon.GetChildUILabel(mParent, "l2");
            mLabelRole = ObjectCommon.GetChildUILabel(mParent, "l3");
            mLabelQuantity = ObjectCommon.GetChildUILabel(mParent, "l4");
            mLabelQText = ObjectCommon.GetChildUILabel(mParent, "$l4");
            if (mLabelLevel == null || mLabelQText == null || mLabelName == null || mLabelRole == null || mLabelQuantity == null || mLabelStaRole == null || mLabelStaLevel == null)
            {
                return;
            }
            mLabelName.text = mSheet.m_Name;
            mLabelName.color = Common.ItemCommonConf.GetClassColor(mSheet.ItemClass);
            mTab = ObjectCommon.GetChildExUITab(mParent, "b1");
            if (mTab != null)
            {
                mTab.OnClickHandler += OnTabClicked;
            }
            mLabelLevel.text = mSheet.userMinLevel.ToString();
            mLabelQText.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("sys_show_gain") + "：";
            mLabelQuantity.text = quantity.ToString();
            List<Common.ERole> roleReqList = mSheet.GetRolReqList();
            if (roleReqList != null)
            {
                string mRolrReq = string.Empty;
                // Exactly three roles counts as no restriction and shows the NoLimit string;
                // otherwise each role's localized name is appended with a trailing space, e.g. two
                // roles give "A B ".
                if (roleReqList.Count == 3)
                {
                    mRolrReq = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoLimit");
                }
                else
                {
                    for (int ii = 0; ii < roleReqList.Count; ii++)
                    {
                        mRolrReq += T3StringManager.StringManagerParser.instance().GetStaticStringVal(roleReqList[ii].ToString());
                        mRolrReq += " ";
                    }
                }
                mLabelRole.text = mRolrReq;
            }
            else
            {
                // A null role list also shows NoLimit.
                mLabelRole.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("NoLimit");
            }

            itemGo = ObjectCommon.GetChild(mParent, "it1");

            if (itemGo != null)
            {
                // The icon component is added at runtime to the it1 child; it shows the item with
                // the loot quantity and sends clicks to OnItemClick.
                mUIItem = itemGo.AddComponent<UIGameItemEx2>();
                if (mUIItem != null)
                {
                    mUIItem.SetOnClicked(OnItemClick);
                    mUIItem.SetSheet(mSheet, quantity, false);
                }
            }
        }

        public GameObject getParent()
        {
            return mParent;
        }
        #endregion

        #region handle
        /// <summary>
        /// Builds the tooltip from the clicked icon's own sheet with the bag style and opens it.
        /// </summary>
        private void OnItemClick(UIGameItemEx2 obj)
        {
            if (obj == null)
                return;
            T3Sheets.ItemSheet itemSheet = obj.GetSheet();
            if (itemSheet != null)
            {
                string sInfo = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
                Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(sInfo, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
            }
        }
        #endregion

        /// <summary>
        /// Releases the previously selected tab, which may belong to any row because the field is
        /// static, then records this row's tab.
        /// </summary>
        private void OnTabClicked()
        {
            if (mCurrentSelectdTab != null)
            {
                if (mCurrentSelectdTab.pressed)
                    mCurrentSelectdTab.pressed = false;
            }
            mCurrentSelectdTab = mTab;
            
        }
        #region Layer2
        private GameObject mParent;
        private UIGameItemEx2 mUIItem;
        private UILabel mLabelStaLevel;
        private UILabel mLabelStaRole;
        private UILabel mLabelName;
        private UILabel mLabelLevel;
        private UILabel mLabelRole;
        private UILabel mLabelQText;
        private UILabel mLabelQuantity;
        private ExUIButton mExButton;
        private T3Sheets.ItemSheet mSheet;
        private ExUITab mTab;
        /// <summary>
        /// Static, so it is shared by every row and kept between shows.
        /// </summary>
        static private ExUITab mCurrentSelectdTab;

        #endregion


    }
}

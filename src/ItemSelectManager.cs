/*
 * Holds the setup for the shared item-picking window and opens it. Each ShowItemSelect call fills
 * one reused SelectUIShowParam with the mode, candidate items, selection cap, confirm handler and
 * close flag, then shows the window under the "PSI_Sell" key. UIItemSelect reads that same object
 * through FetchShowParam in its OnShow, so the parameters must be set before the window is shown.
 */
using System.Collections.Generic;

//装备筛选界面的单例
public class ItemSelectManager : FenteDex.Singleton<ItemSelectManager>
{
    public enum TSelectUIType {
        enCommon,
        enSell
    }
    
    /// <summary>
    /// Called on confirm with the first checked location, or null when nothing is checked.
    /// </summary>
    public delegate void HandleItemOneSelected(INVENTORY.TInvLocation selectedItem);
    /// <summary>
    /// Called on confirm with every checked location, in display order; the list may be empty.
    /// </summary>
    public delegate void HandleItemSelected(List<INVENTORY.TInvLocation> selectedList);
   public class SelectUIShowParam
    {
        public TSelectUIType mShowType;

        public List<INVENTORY.TInvLocation> mItemList;

        public int mMaxSelectCount;

        public HandleItemSelected mHandleItemSelected;
        public HandleItemOneSelected mHandleItemOneSelected;
        public bool mCloseConfirm;

        public SelectUIShowParam()
        {
            mShowType = TSelectUIType.enCommon;
            mItemList = null;
            mMaxSelectCount = 1;
            mHandleItemSelected = null;
            mHandleItemOneSelected = null;
            mCloseConfirm = true;
        }

        public void Clear()
        {
            mShowType = TSelectUIType.enCommon;
            mItemList = null;
            mMaxSelectCount = 1;
            mHandleItemSelected = null;   
            mHandleItemOneSelected = null;
            mCloseConfirm = true;
        }
    }

    /// <summary>
    /// Created on the first ShowItemSelect and reused afterwards, so FetchShowParam returns null
    /// until a window has been requested.
    /// </summary>
    SelectUIShowParam mUIShowParam;
    
    public SelectUIShowParam FetchShowParam()
    {
        return mUIShowParam;
    }

    // 显示一个ItemSelect UI
   public void ShowItemSelect(TSelectUIType uiStyle, List<INVENTORY.TInvLocation> itemList, HandleItemOneSelected handleItemSelected, int nSelectMax = 1,bool closeConfirm = true)
    {
        if (null == mUIShowParam)
            mUIShowParam = new SelectUIShowParam();

        // Resetting first means no value from a previous request survives, whichever overload is
        // used.
        mUIShowParam.Clear();
        mUIShowParam.mShowType = uiStyle;
        mUIShowParam.mMaxSelectCount = nSelectMax;
        mUIShowParam.mItemList = itemList;
        // Only the one-item handler is kept, so confirm calls exactly one of the two delegates.
        mUIShowParam.mHandleItemSelected = null;
        mUIShowParam.mHandleItemOneSelected = handleItemSelected;
        mUIShowParam.mCloseConfirm = closeConfirm;
        GameUIManager.instance.ShowWindow("PSI_Sell", true);

    }


    // 显示一个ItemSelect UI
    public void ShowItemSelect(TSelectUIType uiStyle, List<INVENTORY.TInvLocation> itemList, HandleItemSelected handleItemSelected, int nSelectMax = 1,bool closeConfirm = true)
    {
        if (null == mUIShowParam)
            mUIShowParam = new SelectUIShowParam();

        mUIShowParam.Clear();
        mUIShowParam.mShowType = uiStyle;
        mUIShowParam.mMaxSelectCount = nSelectMax;
        mUIShowParam.mItemList = itemList;
        mUIShowParam.mHandleItemOneSelected = null;
        mUIShowParam.mHandleItemSelected = handleItemSelected;
        mUIShowParam.mCloseConfirm = closeConfirm;
        GameUIManager.instance.ShowWindow("PSI_Sell", true);

    }
}

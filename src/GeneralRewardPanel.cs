/*
 * Shows one configured reward as a description plus a scrollable row of item icons whose tooltips
 * open on click. GeneralRewardPanel reads the record chosen in GeneralRewardManager once, in
 * Awake, and adds one GeneralReward row per sheet key. Each row wraps an item widget that turns
 * its ItemSheet into a tooltip when clicked. OnShow does nothing, so the reward ID must be set
 * before the panel's Awake runs.
 */
using Common;
using UnityEngine;
using FenteDex;
using T3StringManager;

/// <summary>
/// List row holding one item icon; Fill shows or hides the row, and Reset and Release empty the
/// icon before the base class handles the row.
/// </summary>
internal class GeneralReward : EXUIListItemTest
{
    private UIGameItemEx2 currentItem;

    public override void Init (UnityEngine.GameObject obj)
    {
        base.Init (obj);
        if (obj == null)
        {
            return;
        }

        mObj = obj;
        // The "it0" child gets a new UIGameItemEx2 on each Init; if the child is missing, the row
        // can neither show an item nor react to clicks.
        GameObject itemObj = ObjectCommon.GetChild(obj, "it0");
        if(itemObj != null)
        {
            currentItem = itemObj.AddComponent<UIGameItemEx2>();
            if (currentItem != null)
            {
                currentItem.SetOnClicked(OnItemClick);
            }
        }
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }
        T3Sheets.ItemSheet sheet = obj.GetSheet();
        if (sheet != null)
        {
            // Builds the tooltip text with the bag tooltip style; a click on a widget holding no
            // sheet opens nothing.
            string info = sheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(),true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(info);
        }
    }

    public void Fill(T3Sheets.ItemSheet sheet)
    {
        if (mObj != null)
        {
            // A null sheet hides the whole row instead of leaving the previous icon visible.
            mObj.SetActive(sheet != null);
        }
        if (sheet  != null && currentItem != null)
        { 
            currentItem.SetSheet(sheet);
        }
    }

    public override void Reset(GameObject parent)
    {
        // The icon is emptied before the base Reset so a reused row does not carry an old item.
        if (currentItem != null)
        {
            currentItem.Clear();
        }

        base.Reset(parent);
    }

    public override void Release ()
    {
        if (currentItem != null)
        {
            currentItem.Clear();
        }
        // mObj is dropped here, so a later Fill no longer toggles the row's visibility.
        mObj = null;

        base.Release ();
    }
}

public class GeneralRewardPanel : GameUIPanelBase
{
    private GameObject mWindow;
    private ExUIListViewTest mListViewItem;
    private ExUIButton buttonQuit;
    private ExUIRichLabel desc;

    public GeneralRewardPanel()
    {
    }

    private void Awake()
    {
        mWindow = ObjectCommon.GetChild(base.gameObject, "Anchor/Window");
        buttonQuit = ObjectCommon.GetChildExUIButton(mWindow, "lv0/bquit");
        if (buttonQuit != null)
        {
            buttonQuit.OnButtonClick = OnButtonQuitClicked;
        }
        desc = ObjectCommon.GetChildRichLabel(mWindow, "lv2/rl1");
        // A missing description label or list ends Awake early, so showReward never runs and the
        // panel stays empty.
        if (desc == null)
        {
            return;
        }
        mListViewItem = ObjectCommon.GetChildExUIListViewTest(mWindow, "lv1/sv/ExUIGrid/ExUIDragPanelContents/list_acc");
        if (mListViewItem == null)
        {
            return;
        }
        this.showReward();
    }

    public override void OnClose()
    {
    }

    public override void OnShow(object showParam = null)
    {
    }

    public override void OnRemove()
    {
        mListViewItem = null;
        buttonQuit = null;
        desc = null;
    }

    private void OnButtonQuitClicked()
    {
        // Hides the window through its registered name "PRD_RewardDetails".
        GameUIManager.instance.ShowWindow("PRD_RewardDetails", false);
    }

    private void showReward()
    {
        // Old rows are removed first, since each call adds one row per sheet.
        this.mListViewItem.Clear();
        var info = FenteDex.Singleton<FenteDex.GeneralRewardManager>.GetInstance().getGeneralRewardInfo();
        if (info == null)
        {
            Debug.LogWarning("GeneralRewardPanel mGeneralRewardInfo is null!");
            return;
        }
        desc.text = info.desc;
        for (int i = 0; i < info.mRewardSheetList.Count; i++)
        {
            // The row is added before the lookup, so an unknown key still leaves a row that Fill
            // never touches. With keys A, B and C where B is unknown, three rows are added and two
            // are filled.
            GeneralReward mGeneralRewardItem = this.mListViewItem.AddElmToList<GeneralReward>();
            T3Sheets.ItemSheet itemSheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(info.mRewardSheetList[i].itemSheet);
            if (itemSheet != null)
            {
                mGeneralRewardItem.Fill(itemSheet);
            }
        }
    }
}

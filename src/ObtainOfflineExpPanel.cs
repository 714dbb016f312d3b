/*
 * Panel that shows the offline experience for the manager's selected day and lets the player claim
 * it at one, two or three times. Awake finds child widgets under Anchor/Window by path and wires
 * the click handlers. OnShow reads the OfflineExpManager singleton for the day count and the base
 * value, fills the three labels, and binds three item slots with their bag counts. Each claim
 * button sends a request built from its own multiplier index and the manager's current day index.
 */
using T3Sheets;
using UnityEngine;
using Common;
using FenteDex;

internal class ObtainOfflineExpPanel : GameUIPanelBase
{
    /// <summary>
    /// Sizes mUIItems and bounds the loops in both Awake and OnShow; the child paths it1..it3 and
    /// the sheet names follow from it.
    /// </summary>
    private const int ITEM_COUNT = 3;
    /// <summary>
    /// Reused for building sheet names in OnShow; its length is reset before each name.
    /// </summary>
    private StringBuilderEx mStringBuilder = new StringBuilderEx(32);
    private ExUIButton mQuitButton = null;
    private ExUIRichLabel mDayCountLabel = null;
    private ExUIButton mOneTimeButton = null;
    private ExUIButton mTwoTimeButton = null;
    private ExUIButton mThreeTimeButton = null;
    private ExUIRichLabel mOneTimeExpLabel = null;
    private ExUIRichLabel mTwoTimeExpLabel = null;
    private ExUIRichLabel mThreeTimeExpLabel = null;
    private UIGameItemEx2[] mUIItems = null;

    void Awake()
    {
        GameObject windowGameObject = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);
        mQuitButton = ObjectCommon.GetChildExUIButton(windowGameObject, "lv0/bquit");
        if (null != mQuitButton)
        {
            mQuitButton.OnButtonClick = OnQuitButtonClicked;
        }

        mDayCountLabel = ObjectCommon.GetChildRichLabel(windowGameObject, "lv0/rl1");

        mOneTimeButton = ObjectCommon.GetChildExUIButton(windowGameObject, "lv1/b1");
        if (null != mOneTimeButton)
        {
            mOneTimeButton.OnButtonClick = OnOneTimeButtonClicked;
        }

        mTwoTimeButton = ObjectCommon.GetChildExUIButton(windowGameObject, "lv1/b2");
        if (null != mTwoTimeButton)
        {
            mTwoTimeButton.OnButtonClick = OnTwoButtonClieked;
        }

        mThreeTimeButton = ObjectCommon.GetChildExUIButton(windowGameObject, "lv1/b3");
        if (null != mThreeTimeButton)
        {
            mThreeTimeButton.OnButtonClick = OnThreeButtonClicked;
        }

        mOneTimeExpLabel = ObjectCommon.GetChildRichLabel(windowGameObject, "lv1/rl1");
        mTwoTimeExpLabel = ObjectCommon.GetChildRichLabel(windowGameObject, "lv1/rl2");
        mThreeTimeExpLabel = ObjectCommon.GetChildRichLabel(windowGameObject, "lv1/rl3");

        // A slot whose child object is not found stays null, and OnShow skips it.
        mUIItems = new UIGameItemEx2[ITEM_COUNT];
        for (int i = 0; i < ITEM_COUNT; i++)
        {
            // For i = 0 the path is "lv1/it1".
            GameObject obj = ObjectCommon.GetChild(windowGameObject, string.Format("lv1/it{0}", (i + 1).ToString()), false);
            if (null != obj)
            {
                mUIItems[i] = obj.AddComponent<UIGameItemEx2>();
                if (null != mUIItems[i])
                {
                    mUIItems[i].SetOnClicked(OnItemClick);
                }
            }
        }
    }

    private void OnItemClick(UIGameItemEx2 obj)
    {
        if(null == obj)
        {
            return;
        }
        ItemSheet sheet = obj.GetSheet();
        if(null != sheet)
        {
            // The tooltip text comes from the clicked item's sheet, formatted with the bag tooltip
            // style.
            string noticeInfo = sheet.GetTooltip(FenteDex.Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            FenteDex.Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(noticeInfo, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    private void OnThreeButtonClicked()
    {
        // The first argument pairs 0, 1 and 2 with the one-, two- and three-times buttons, whose
        // labels show the base value times 1, 2 and 3.
        T3MsgHandle.MsgOfflineExp.ObtainOfflineExp(2, FenteDex.Singleton<OfflineExpManager>.GetInstance().GetCurrentDayIndex());
    }
    private void OnTwoButtonClieked()
    {
        T3MsgHandle.MsgOfflineExp.ObtainOfflineExp(1, FenteDex.Singleton<OfflineExpManager>.GetInstance().GetCurrentDayIndex());
    }
    private void OnOneTimeButtonClicked()
    {
        T3MsgHandle.MsgOfflineExp.ObtainOfflineExp(0, FenteDex.Singleton<OfflineExpManager>.GetInstance().GetCurrentDayIndex());
    }

    private void OnQuitButtonClicked()
    {
        // Passing false to ShowWindow for this window name is how the panel closes itself.
        GameUIManager.instance.ShowWindow("POF_OffLine", false, null, null);
    }

    public override void OnShow(object showParam = null)
    {
        if (null != mDayCountLabel)
        {
            mDayCountLabel.text = FenteDex.Singleton<OfflineExpManager>.GetInstance().GetOfflineDayCount().ToString();
        }
        if (null != mOneTimeExpLabel)
        {
            mOneTimeExpLabel.text = FenteDex.Singleton<OfflineExpManager>.GetInstance().GetCurrentExpValue().ToString();
        }
        if (null != mTwoTimeExpLabel)
        {
            // With a base value of 500 the labels read 500, 1000 and 1500.
            mTwoTimeExpLabel.text = (FenteDex.Singleton<OfflineExpManager>.GetInstance().GetCurrentExpValue() * 2).ToString();
        }
        if (null != mThreeTimeExpLabel)
        {
            mThreeTimeExpLabel.text = (FenteDex.Singleton<OfflineExpManager>.GetInstance().GetCurrentExpValue() * 3).ToString();
        }

        for (int i = 0; i < ITEM_COUNT; i++)
        {
            mStringBuilder.Length = 0;
            // For i = 0 the name is "g_lj_001.sitem"; the fixed "00" prefix fits while the index
            // stays a single digit.
            mStringBuilder.AppendFormat("g_lj_00{0}.sitem", (i + 1).ToString());
            // The sheet is looked up even when the slot is null, though only a present slot uses
            // it.
            ItemSheet Sheet = FenteDex.Singleton<SheetManager>.GetInstance().GetItemSheet(mStringBuilder.ToString());
            if (null != mUIItems[i])
            {
                // Only the bag is counted, so copies held elsewhere do not add to the number
                // shown.
                int count = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItemCount(Sheet, TItemAssemble.enBag);
                mUIItems[i].SetSheet(Sheet, count, false);
            }
        }
    }
    public override void OnRemove()
    {
        mQuitButton = null;
        mDayCountLabel = null;
        mOneTimeButton = null;
        mTwoTimeButton = null;
    }

    public override void OnClose()
    {
    }
}

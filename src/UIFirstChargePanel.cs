/*
 * Shows first-charge rewards for the player's role. OnShow collects the RechargeRewards entries
 * whose Role equals the player role, ignoring case, and fills up to four item slots from them in
 * settings order. OnClose empties every slot so the next show starts blank. The buttons open the
 * award panel, start charging or hide the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using FenteDex;
using T3Sheets;

class UIFirstChargePanel : GameUIPanelBase
{
    const int MAX_ITEM_COUNT = 4;

    ExUIButton mChargeAwardBtn;
    ExUIButton mGoChargeBtn;
    ExUIButton mCloseBtn;
    /// <summary>
    /// Slot i holds the UISheetItem added under child "it" + (i + 1), so it1 to it4.
    /// </summary>
    UISheetItem[] mSheetItems = new UISheetItem[MAX_ITEM_COUNT];

    void Awake()
    {
        GameObject win = ObjectCommon.GetChild(gameObject, "Anchor/Window", false);

        mChargeAwardBtn = ObjectCommon.GetChildExUIButton(win, "b1");
        if (mChargeAwardBtn != null)
        {
            mChargeAwardBtn.OnButtonClick = OnChargeAwardClick;
        }

        mGoChargeBtn = ObjectCommon.GetChildExUIButton(win, "b2");
        if (mGoChargeBtn != null)
        {
            mGoChargeBtn.OnButtonClick = OnChargeClick;
        }

        mCloseBtn = ObjectCommon.GetChildExUIButton(win, "b_close");
        if (mCloseBtn != null)
        {
            mCloseBtn.OnButtonClick = OnClosePanelClick;
        }

        for (int i = 0; i < MAX_ITEM_COUNT; i++)
        {
            UISheetItem item = ObjectCommon.AddChildComponent<UISheetItem>(win, "it" + (i + 1));
            mSheetItems[i] = item;
        }
    }

    public override void OnShow(object showParam = null)
    {
        UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (entity != null)
        {
            List<string> sheetNameList = new List<string>();
            if (xyjClient.Setting != null && xyjClient.Setting.RechargeRewards != null)
            {
                for (int i = 0, cnt = xyjClient.Setting.RechargeRewards.Count; i < cnt; i++)
                {
                    if (xyjClient.Setting.RechargeRewards[i] == null) continue;
                    // Both sides are lower-cased, so differences in case do not matter.
                    if (xyjClient.Setting.RechargeRewards[i].Role.ToLower() == entity.mPlayerRole.ToString().ToLower())
                    {
                        sheetNameList.Add(xyjClient.Setting.RechargeRewards[i].RewardSheet);
                    }
                }
            }

            string[] sheetStrs = null;
            // Matches beyond the fourth are ignored.
            for (int i = 0, cnt = sheetNameList.Count; i < MAX_ITEM_COUNT && i < cnt; i++)
            {
                UISheetItem item = mSheetItems[i];
                if (item != null)
                {
                    // Each entry is "itemSheet:count": "X:3" shows item X with count 3, while "X"
                    // alone shows the item without setting a count; a non-numeric count is
                    // skipped.
                    sheetStrs = sheetNameList[i].Split(':');
                    if (sheetStrs.Length >= 1)
                    {
                        item.ResetItemInfo(Singleton<SheetManager>.GetInstance().GetItemSheet(sheetStrs[0]), 0);
                    }
                    int cunt = 0;
                    if (sheetStrs.Length >= 2 && int.TryParse(sheetStrs[1], out cunt))
                    {
                        item.SetCount(cunt);
                    }
                }
            }
        }
    }

    /// <summary>
    /// OnShow does not reset unused slots, so this clearing keeps earlier rewards from lingering on
    /// the next show.
    /// </summary>
    public override void OnClose()
    {
        for (int i = 0; i < MAX_ITEM_COUNT; i++)
        {
            UISheetItem item = mSheetItems[i];
            if (item != null)
            {
                item.ClearItem();
            }
        }
    }

    public override void OnRemove()
    {
        Clear();
    }

    void Clear()
    {
        // Drops the button references on removal; the slot array is left as it is.
        mChargeAwardBtn = null;
        mGoChargeBtn = null;
        mCloseBtn = null;
    }

    void OnChargeAwardClick()
    {
        List<string> args = new List<string>();
        // The award panel receives the single argument "5", as in the charge panel.
        args.Add(5.ToString());
        if (args != null && string.IsNullOrEmpty(args[0]))
        {
            return;
        }
        GameUIManager.instance.ShowWindow(Common.PanelID.PAw_Award, true, args);
    }

    void OnChargeClick()
    {
        if (Singleton<ChargeManager>.GetInstance() != null)
        {
            Singleton<ChargeManager>.GetInstance().Go2Charge();
        }
    }

    void OnClosePanelClick()
    {
        // Close hides the PFR_FirstRecharge window only if it is visible.
        if (GameUIManager.instance.IsPanelVisible(Common.PanelID.PFR_FirstRecharge))
        {
            GameUIManager.instance.ShowWindow(Common.PanelID.PFR_FirstRecharge, false);
        }
    }
}

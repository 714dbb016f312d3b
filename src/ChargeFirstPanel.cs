/*
 * Shows the first-recharge reward panel. Awake wires the child button "b1" to the recharge flow.
 * It also attaches a UIGameItemEx2 to each child "it0" to "it3" that exists, each of which opens
 * an item tooltip when clicked, and adds a SimpleIcon under "ss_wq". OnShow is empty, so ShowInfo
 * must be called separately after Awake: it fills the item slots from the client settings'
 * RechargeRewards entries whose Role matches the player's role, then sets the weapon icon through
 * ShowWeapon. OnRemove clears the slots and drops the icon.
 */
using Common;
using System;
using System.Collections.Generic;
using T3Sheets;
using FenteDex;
using UnityEngine;

internal class ChargeFirstPanel : TempPanelBase
{
    /// <summary>
    /// Number of reward slots; ShowInfo shows no more than this many matching rewards and drops the
    /// rest.
    /// </summary>
    const int MAX_ITEM_COUNT = 4;
    ExUIButton mGoChargeBtn = null;
    /// <summary>
    /// Slot i is bound to the child "it{i}"; an entry stays null when that child is missing, and
    /// ShowInfo then leaves that reward undisplayed.
    /// </summary>
    UIGameItemEx2[] mSheetItems = new UIGameItemEx2[MAX_ITEM_COUNT];
    SimpleIcon mWeaponIcon = null;
    void Awake()
    {
        GameObject goChild = this.gameObject;

        mGoChargeBtn = ObjectCommon.GetChildExUIButton(goChild, "b1");
        if (mGoChargeBtn != null)
        {
            mGoChargeBtn.OnButtonClick = this.OnChargeClick;
        }

        for (int i = 0; i < MAX_ITEM_COUNT; i++)
        {
            GameObject goItem = ObjectCommon.GetChild(goChild, string.Format("it{0}", i), false);
            if (goItem != null)
            {
                mSheetItems[i] = goItem.AddComponent<UIGameItemEx2>();
                if (mSheetItems[i] != null)
                {
                    // Every slot shares one click handler, which receives the clicked slot and
                    // reads its sheet.
                    mSheetItems[i].SetOnClicked(this.OnItemClick);
                }
            }
        }

        mWeaponIcon = ObjectCommon.AddChildSimpleIcon(goChild, "ss_wq");
    }

    //Item点击显示通用tips
    void OnItemClick(UIGameItemEx2 obj)
    {
        if (obj == null)
        {
            return;
        }

        ItemSheet itemSheet = obj.GetSheet();
        if (itemSheet != null)
        {
            // The tooltip text is built with the bag tooltip style and opened at the enNB
            // placement with no anchor objects.
            string strTip = itemSheet.GetTooltip(Singleton<UIItemBase.ItemToolTipCSS>.GetInstance().GetBagTPCSS(), true);
            Singleton<UIToolTipManagerEx>.GetInstance().OpenToolTip(strTip, null, null, UIToolTipManagerEx.TTipPlaceType.enNB);
        }
    }

    public override void OnShow(System.Object showParam = null)
    {

    }

    public void ShowInfo()
    {
        // Without a user entity nothing is refreshed, not even the weapon icon.
        UserEntity player = EntityManager.GetInstance().GetUserEntity();
        if (player != null)
        {
            // Collects RewardSheet strings in settings order, keeping only entries whose Role
            // equals the player's role name.
            List<string> l = new List<string>();
            if (xyjClient.Setting != null && xyjClient.Setting.RechargeRewards != null)
            {
                for (int i = 0, count = xyjClient.Setting.RechargeRewards.Count; i < count; ++i)
                {
                    if (null != xyjClient.Setting.RechargeRewards[i])
                    {
                        // The comparison ignores case, so a Role of "wusheng" matches the WuSheng
                        // role.
                        if (string.Compare(xyjClient.Setting.RechargeRewards[i].Role, player.mPlayerRole.ToString(), true) == 0)
                        {
                            l.Add(xyjClient.Setting.RechargeRewards[i].RewardSheet);
                        }
                    }
                }
                // Slot j always gets list entry j, so six matches fill only the first four slots.
                // A skipped entry leaves its own slot untouched rather than shifting later rewards
                // up.
                for (int j = 0, count = l.Count; j < MAX_ITEM_COUNT && j < count; ++j)
                {
                    UIGameItemEx2 item = mSheetItems[j];
                    // Each reward string has the form "sheetKey:count". For example, "key:5" looks
                    // up sheet "key" and shows a count of 5.
                    string[] strItems = l[j].Split(':');
                    if (null == strItems) continue;
                    
                    ItemSheet sheet = null;
                    uint num = 0;

                    if (strItems.Length >= 1)
                    {
                        sheet = SheetManager.GetInstance().GetItemSheet(strItems[0]);
                    }
                    // An unknown sheet key skips the slot, leaving whatever it showed before.
                    if (null == sheet)
                    {
                        continue;
                    }
                    if (strItems.Length >= 2)
                    {
                        // A missing or non-numeric count leaves num at 0, because TryParse writes
                        // 0 when it fails.
                        uint.TryParse(strItems[1], out num);
                    }

                    if (item != null)
                    {
                        // The uint count is cast to int for the slot.
                        item.SetSheet(sheet, (int)num, false);
                    }
                }
            }

            ShowWeapon();
        }
    }

    void ShowWeapon()
    {
        UserEntity player = EntityManager.GetInstance().GetUserEntity();
        if (player == null)
        {
            return;
        }
        if (mWeaponIcon != null)
        {
            // Looks up the reward icon info under the key "First" and, when it exists, uses its
            // per-role icon name for both SetIcon arguments.
            RewardIconInfo rr = VipRewardManager.GetInstance().GetRewardIconInfo("First");
            if (null != rr)
            {
                // A role outside the four listed leaves gService empty, so the icon is set to an
                // empty name.
                string gService = string.Empty;
				if (player.mPlayerRole == ERole.WuSheng)
                {
                    gService = rr.WuShengIcon;
                }
				else if (player.mPlayerRole == ERole.WuLing)
                {
                    gService = rr.WuLingIcon;
                }
				else if (player.mPlayerRole == ERole.XianYi)
                {
                    gService = rr.XianYiIcon;
                }
				else if (player.mPlayerRole == ERole.FeiYu)
                {
                    gService = rr.FeiYuIcon;
                }

                mWeaponIcon.SetIcon(gService, gService);
            }
            else
            {
				// Without reward icon info, falls back to per-role sprite names from the client
				// settings; an unlisted role leaves the icon unchanged.
				if (player.mPlayerRole == ERole.WuSheng)
                {
                    mWeaponIcon.SetIcon(xyjClient.Setting.NameSpriteSword, xyjClient.Setting.NameSpriteSword);
                }
				else if (player.mPlayerRole == ERole.WuLing)
                {
                    mWeaponIcon.SetIcon(xyjClient.Setting.NameSpritePestle, xyjClient.Setting.NameSpritePestle);
                }
				else if (player.mPlayerRole == ERole.XianYi)
                {
                    mWeaponIcon.SetIcon(xyjClient.Setting.NameSpriteStaff, xyjClient.Setting.NameSpriteStaff);
                }
				else if (player.mPlayerRole == ERole.FeiYu)
                {
                    mWeaponIcon.SetIcon(xyjClient.Setting.NameSpriteBow, xyjClient.Setting.NameSpriteBow);
                }
            }
        }
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Slot components stay in the array and are only cleared, while the icon is cleared and its
    /// reference dropped.
    /// </summary>
    public override void OnRemove()
    {
        mGoChargeBtn = null;
        for (int i = 0; i < mSheetItems.Length; ++i)
        {
            if (mSheetItems[i] != null)
            {
                mSheetItems[i].Clear();
            }
        }
        if (mWeaponIcon != null)
        {
            mWeaponIcon.ClearIcon();
            mWeaponIcon = null;
        }
    }

    void OnChargeClick()
    {
        // Recharging is handed off to ChargeManager, and only if its instance exists.
        if (Singleton<ChargeManager>.GetInstance() != null)
        {
            Singleton<ChargeManager>.GetInstance().Go2Charge();
        }
    }
}

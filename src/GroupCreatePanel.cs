/*
 * Lets the player create a group paying either gold or Ubyb, chosen by two checkboxes that behave
 * like radio buttons. Awake wires the buttons under "lv1" and the name label and checkboxes under
 * "lv2". OnShow selects gold and colours the cost red or white by whether unbound money covers
 * GroupCreateMoney. The create button either asks VItemManager to consume gold, with OnCreateOK
 * then sending MsgGroup.CreateGroup, or sends the Ubyb request directly; every exit hides
 * "PCG_CreatGroup".
 */
using System;
using UnityEngine;
using FenteDex;
using Common;
using T3MsgHandle;

//创建公会
class GroupCreatePanel : GameUIPanelBase
{
    ExUIButton mCreateGroupButton = null;
    ExUIButton mQuitButton = null;
    ExUIButton mCancelButton = null;
    UILabel mGroupName = null;
    ExUIRichLabel mGroupCreateMoney = null;
    ExUICheckbox mMoneyCheck = null;            //金币选中框
    ExUICheckbox mUbybCheck = null;             //绑定元宝选中框  

    /// <summary>
    /// If "lv1" is missing, every field stays null. If only "lv2" is missing, the buttons work, but
    /// the name label and checkboxes stay null, and the checkbox logic in OnShow and
    /// OnCreateGroupButtonClicked is skipped.
    /// </summary>
    void Awake()
    {
        GameObject window = ObjectCommon.GetChild(gameObject, "Anchor/Window");
        GameObject lv1 = ObjectCommon.GetChild(window, "lv1");
        
        if (lv1 == null)
            return;
        mCreateGroupButton = ObjectCommon.GetChildExUIButton(lv1, "b1");
        if(mCreateGroupButton != null)
            mCreateGroupButton.OnButtonClick = OnCreateGroupButtonClicked;
        mQuitButton = ObjectCommon.GetChildExUIButton(lv1, "b2");
        if(mQuitButton != null)
            mQuitButton.OnButtonClick = OnQuitButtonClicked;
        mCancelButton = ObjectCommon.GetChildExUIButton(lv1, "b3");
        if (mCancelButton != null)
            mCancelButton.OnButtonClick = OnCancelButtonClicked;

        mGroupCreateMoney = ObjectCommon.GetChildRichLabel(lv1, "rl2");
        if (mGroupCreateMoney != null)
            mGroupCreateMoney.text = xyjClient.Setting.GroupCreateMoney + "<I=1,30,30>#item_1:tongqian</I>";

        GameObject lv2 = ObjectCommon.GetChild(window, "lv2");

        if (lv2 == null)
            return;
        mGroupName = ObjectCommon.GetChildUILabel(lv2, "Input/l1");
        if(mGroupName != null)
            mGroupName.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal("input_group_name");
        


        mMoneyCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(lv2, "z1/ro1");
        if (mMoneyCheck != null)
            mMoneyCheck.onClickEvent = OnMoneyCheckClicked;

        mUbybCheck = ObjectCommon.GetChildComponent<ExUICheckbox>(lv2, "z2/ro1");
        if (mUbybCheck != null)
            mUbybCheck.onClickEvent = OnUbybCheckClicked;

    }


    /// <summary>
    /// Resets the selection to gold on every show and rewrites the cost text. The cost text turns
    /// red when unbound money is below GroupCreateMoney and white otherwise, which also replaces
    /// any Ubyb cost left from a previous show.
    /// </summary>
    public override void OnShow(object showParam = null)
    {
        // 默认选择金币
        if (mMoneyCheck != null)
            mMoneyCheck.isChecked = true;

        if (mUbybCheck != null)
            mUbybCheck.isChecked = false;

        //默认选择金币
        if (mMoneyCheck != null)
        {
            mMoneyCheck.isChecked = true;
            if (Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY) < xyjClient.Setting.GroupCreateMoney)
            {
                if (mGroupCreateMoney != null)
                {
                    mGroupCreateMoney.color = Color.red;
                    mGroupCreateMoney.text = mGroupCreateMoney.text = xyjClient.Setting.GroupCreateMoney + "<I=1,30,30>#item_1:tongqian</I>";
                }
            }
            else
            {
                if (mGroupCreateMoney != null)
                {
                    mGroupCreateMoney.color = Color.white;
                    mGroupCreateMoney.text = mGroupCreateMoney.text = xyjClient.Setting.GroupCreateMoney + "<I=1,30,30>#item_1:tongqian</I>";
                }
            }
        }

        //默认不选择绑定元宝
        if (mUbybCheck != null)
            mUbybCheck.isChecked = false;

    }

    void OnCreateGroupButtonClicked()
    {
        if (mMoneyCheck != null && mUbybCheck != null)
        {
            // With neither box checked, the "select_money_type" text is shown on the bulletin
            // board and no request is made.
            if (mMoneyCheck.isChecked == false && mUbybCheck.isChecked == false)
            {
                Singleton<MsgPanelManager>.GetInstance().msgType = TMsgType.MsgString;
                Singleton<MsgPanelManager>.GetInstance().msgText = T3StringManager.StringManagerParser.instance().GetStaticStringVal("select_money_type");
                GameUIManager.instance.ShowWindow("PBB_BulletinBoard");
            }
            else
            {
                if (mMoneyCheck.isChecked == true)
                {
                    int groupMoney = 0;

                    try
                    {
                        // If conversion throws, the warning is logged and the fixed fallback
                        // amount is used for the consume request instead.
                        groupMoney = Convert.ToInt32(xyjClient.Setting.GroupCreateMoney);
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning(e.ToString() + "CreateGroup Error");
                        groupMoney = 1000000;
                    }

                    // Sending is deferred to OnCreateOK, which VItemManager is given as the
                    // callback for this consumption.
                    Singleton<VItemManager>.GetInstance().WantConsume(TConsumeFunction.CreateImmortal, groupMoney, OnCreateOK);
                }
                else if (mUbybCheck.isChecked == true)
                {
                    string groupName = mGroupName.text;
                    // The Ubyb path sends the request immediately, with no consumption step.
                    T3MsgHandle.MsgGroup.CreateGroup(ref groupName, GroupCreateMoneyType.Ubyb);
                }
            }
        }
        // The panel hides on every path, including an unchosen currency and before OnCreateOK
        // runs.
        GameUIManager.instance.ShowWindow("PCG_CreatGroup", false);
    }

    /// <summary>
    /// Reads the name label when it runs, sends the gold create request, and hides the panel.
    /// </summary>
    void OnCreateOK()
    {
        string groupName = mGroupName.text;
        T3MsgHandle.MsgGroup.CreateGroup(ref groupName, GroupCreateMoneyType.Gold);
        GameUIManager.instance.ShowWindow("PCG_CreatGroup", false);
    }

    void OnQuitButtonClicked()
    {
        //当前公会界面隐藏
        GameUIManager.instance.ShowWindow("PCG_CreatGroup", false);
    }

    void OnCancelButtonClicked()
    {
        GameUIManager.instance.ShowWindow("PCG_CreatGroup", false);
    }

    /// <summary>
    /// Whatever the click state, gold ends checked and Ubyb unchecked, so clicking cannot clear the
    /// selection. When the click left the box checked, the cost colour and text are also refreshed
    /// against unbound money.
    /// </summary>
    void OnMoneyCheckClicked()
    {
        if (mMoneyCheck.isChecked)
        {
            mMoneyCheck.isChecked = true;
            mUbybCheck.isChecked = false;

            if (Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_MONEY) < xyjClient.Setting.GroupCreateMoney)
            {
                if (mGroupCreateMoney != null)
                {
                    mGroupCreateMoney.color = Color.red;
                    mGroupCreateMoney.text = xyjClient.Setting.GroupCreateMoney + "<I=1,30,30>#item_1:tongqian</I>";
                }
            }
            else
            {
                if (mGroupCreateMoney != null)
                {
                    mGroupCreateMoney.color = Color.white;
                    mGroupCreateMoney.text = xyjClient.Setting.GroupCreateMoney + "<I=1,30,30>#item_1:tongqian</I>";
                }
            }

        }
        else
        {
            mMoneyCheck.isChecked = true;
            mUbybCheck.isChecked = false;
        }
    }

    /// <summary>
    /// Mirrors the gold handler for Ubyb. It compares unbound yuanbao with GroupCreateUbyb parsed
    /// as an int and shows that cost with its icon in red or white.
    /// </summary>
    void OnUbybCheckClicked()
    {
        if (mUbybCheck.isChecked)
        {
            mUbybCheck.isChecked = true;
            mMoneyCheck.isChecked = false;

            if (Singleton<MoneyManger>.GetInstance().GetMoneyValue(T3MoneyType.UNBOUND_YUANBAO) < int.Parse(xyjClient.Setting.GroupCreateUbyb))
            {
                if (mGroupCreateMoney != null)
                {
                    mGroupCreateMoney.color = Color.red;
                    mGroupCreateMoney.text = xyjClient.Setting.GroupCreateUbyb + "<I=1,30,30>#item_1:bule</I>";
                }
            }
            else
            {
                if (mGroupCreateMoney != null)
                {
                    mGroupCreateMoney.color = Color.white;
                    mGroupCreateMoney.text = xyjClient.Setting.GroupCreateUbyb + "<I=1,30,30>#item_1:bule</I>";
                }
            }

        }
        else
        {
            mUbybCheck.isChecked = true;
            mMoneyCheck.isChecked = false;
        }
    }

    public override void OnClose()
    {
    }

    /// <summary>
    /// Drops every widget reference, so no handler of this panel may run afterwards.
    /// </summary>
    public override void OnRemove()
    {
        mGroupCreateMoney = null;
        mCreateGroupButton = null;
        mQuitButton = null;
        mGroupName = null;
        mMoneyCheck = null;
        mUbybCheck = null;
        mCancelButton = null;
    }

 
}

/*
 * List entry for one NPC function: flushFuncItem stores the function and shows its localized
 * description, and flushFuncItemIcon sets its icon. A click is refused with a low-level message
 * when the player's level is below the function's required level. Otherwise MenuAbandon closes the
 * NPC panel, any description starting with MenuShop opens the shop, and anything else fires the
 * function's event.
 */
using UnityEngine;
using System;
using FenteDex;
using Common;


class UINPCFuncItemEx : EXUIListItemTest
{
    private NpcFuncItem item;
    private ExUIRichLabel desLabel;
    // 功能点击按钮
    private ExUIButton funcClick;
    // 功能图标
    private UIIconBaseEx mBaseIcon = null;

    public override void Init(GameObject obj)
    {
        base.Init(obj);
        desLabel = ObjectCommon.GetChildRichLabel(obj, "q_rl");
        //加入按钮事件
        funcClick = obj.GetComponent<ExUIButton>();
        if (funcClick != null)
        {
            funcClick.OnButtonClick = OnButtonClicked;
        }

        mBaseIcon = new UIIconBaseEx();
        UISlicedSprite ss = ObjectCommon.GetChildComponent<UISlicedSprite>(obj, "ss_icon");
        mBaseIcon.SetSprite(ss);
    }

    public override void Release()
    {
        desLabel = null;
        item = null;
        if (funcClick != null)
        {
            funcClick.OnButtonClick = null;
        }
        funcClick = null;

        base.Release();
    }

    void OnButtonClicked()
    {
        if (item == null)
        {
            return;
        }

        // 等级不满足要求则提示
        int requestLevel = 0;
        // An unparsable RequestLevel leaves 0, so the level check never blocks it; e.g. "30"
        // against a level-25 player shows LOW_LEVEL with 30 and stops.
        try
        {
            requestLevel = int.Parse(item.RequestLevel);
        }
        catch
        {
        }

        UserEntity user = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (user != null && requestLevel > user.GetLevelValue())
        {
            mStrBuilder.Length = 0;
            mStrBuilder.AppendFormat(T3StringManager.StringManagerParser.instance().GetStaticStringVal("LOW_LEVEL"), item.RequestLevel);
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(mStrBuilder.ToString());
            return;
        }

        if (item.Description == "MenuAbandon")
        {
            if (GameUIManager.instance.IsPanelVisible("PNP_NPC"))
            {
                GameUIManager.instance.ShowWindow("PNP_NPC", false, null);
            }

        }
        else if (item.Description.StartsWith("MenuShop"))
        {
            // The shop type is set before a show-window event for the shop panel is queued with a
            // 0.5 second time lapse; the start-trade request is then sent to the server.
            UINPCShop.mWantShopType = ShopType.ShopBegin;
            ClientEvent eve = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEShowWindow);
            if (eve != null)
            {
                eve.AddParameter("PNS_NPCShop");
                eve.SetTimeLapse(0.5f);
            }

            // 发送开启交易（打开商店）
            T3MsgHandle.MsgTrade.SendStartBotTrade();

        }
        else
        {
            // 通过点击监听器触发NPC功能
            FenteDex.Singleton<NpcFuncManager>.GetInstance().NpcFuncEvent(item.Event);
        }
    }

    /// <summary>
    /// A null item is ignored and the previous item stays; the description is used as a key into
    /// the static string table.
    /// </summary>
    public void flushFuncItem(NpcFuncItem item)
    {
        if (item == null)
        {
            return;
        }
        this.item = item;
        if (desLabel != null)
        {
            desLabel.text = T3StringManager.StringManagerParser.instance().GetStaticStringVal(item.Description);
        }
    }

    public void flushFuncItemIcon(NpcFuncItem item)
    {
        if (item == null)
        {
            return;
        }

        if (mBaseIcon == null)
        {
            return;
        }

        string atlas = item.mAltas;
        string sprite = item.mSprite;
        mBaseIcon.SetIcon(atlas, sprite);
    }
}

/*
 * Turns an item's trigger string into a client event and, for use-item triggers, a request to
 * consume one item. UseDiffItemManager stores the inventory location in currentInv, splits the
 * trigger on colons, parses the first field as the event id and dispatches on the event type.
 * Every handler reads the item and slot from currentInv, including the confirmation callback.
 */
using FenteDex;
using T3Sheets;
using System;


/// <summary>
/// format
/// <item/data/useItem.item	24087/5:-1:参数1\n参数2</char>	
/// </summary>
public class UseItemManager : FenteDex.Singleton<UseItemManager>
{
    INVENTORY.TInvLocation currentInv;

    public bool UseDiffItemManager(string trigger, Common.UseItemEventType eventType, INVENTORY.TInvLocation tInvLoc)
    {
        if (tInvLoc == null)
        {
            return false;
        }
        // Stored before the trigger is checked, so it is replaced even when the trigger is empty.
        currentInv = tInvLoc;

        if (string.IsNullOrEmpty(trigger))
        {
            return false;
        }

        //20052:scene:10,sdfasdf:Title\n
        //21495:pvptraining\n

        string[] eventAndParam = trigger.Split(':');
        if (eventAndParam == null || eventAndParam.Length < 1)
        {
            return false;
        }

        int eveId = 0;

        // A non-numeric first field is logged and stops processing; a negative number parses and
        // selects the confirmation path in UseUseItemEvent.
        try
        {
            eveId = int.Parse(eventAndParam[0]);
        }
        catch (Exception ex)
        {
            ClientCommon.Log(ex.Message);
            return false;
        }

        switch (eventType)
        {
            case Common.UseItemEventType.Common:
                UseCommonEvent(eveId, eventAndParam);
                break;
            case Common.UseItemEventType.UseItem:
                UseUseItemEvent(eveId, eventAndParam);
                break;
            case Common.UseItemEventType.UseDesigner:
                UseUseDesignerEvent(eveId, eventAndParam);
                break;
            default:
                break;
        }

        return false;
    }

    public void UseCommonEvent(int eveId, string[] eventAndParam)
    {
        CastUseItemEvent(eveId, eventAndParam);
    }

    //2012-01-06物品使用卡包
    public void UseUseItemEvent(int eveId, string[] eventAndParam)
    {
        // A negative id skips the event and asks for confirmation using the item's background
        // description. OnSendUseItemMsg runs only after the player confirms and reads currentInv
        // at that moment.
        if (eveId < 0)
        {
            //49677:49678:len
            T3Sheets.ItemSheet itemSheet = GetItemSheet(currentInv);

            if (itemSheet == null)
            {
                return;
            }

            string prompt = itemSheet.GetItemBackGroundDescription();

            FenteDex.Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(prompt, OnSendUseItemMsg, null);
            return;
        }
        else
        {
            CastUseItemEvent(eveId, eventAndParam);
            // A non-negative id raises the event and then requests use of one item right away,
            // without confirmation.
            OnSendUseItemMsg();
            return;
        }
    }

    public void UseUseDesignerEvent(int eveId, string[] eventAndParam)
    {
        T3Sheets.ItemSheet itemSheet = GetItemSheet(currentInv);

        if (itemSheet == null)
        {
            return;
        }

        // 记录要变成的抠图卡槽
        if (itemSheet.m_ItemType == Common.TItemType.Designer)
        {
            UIPolishPcEx.GetNewPrePolishUnit().SetPolishPreItemUnit(currentInv, PolishViewType.Count);
        }
        else if (itemSheet.m_ItemType == Common.TItemType.ItemDesigner) // 记录要转成的棋盘卡槽
        {
            UIPropCompose.SetPreInvLocation(currentInv);
        }

        CastUseItemEvent(eveId, eventAndParam);
    }

    public void CastUseItemEvent(int eveId, string[] eventAndParam)
    {
        ClientEvent ev = FenteDex.RealSingleton<FenteDex.ClientEventManager>.GetInstance().AddEvent((Common.GameEventID)eveId);

        if (ev == null)
        {
            return;
        }
        ev.SetID((Common.GameEventID)eveId);

        // Only the second colon field becomes parameters, split on commas. For example, 21495:a,b
        // adds parameters a and b; fields after the second are not read here.
        if (eventAndParam.Length <= 1)
        {
            return;
        }
        string[] param = eventAndParam[1].Split(',');

        if (param == null)
        {
            return;
        }
        for (int i = 0; i != param.Length; ++i)
        {
            ev.AddParameter(param[i]);
        }
    }

    public void OnSendUseItemMsg()
    {
        FenteDex.Singleton<PlayerInvManager>.GetInstance().RequireUseItem(currentInv.Slot, 1);
    }



    T3Sheets.ItemSheet GetItemSheet(INVENTORY.TInvLocation tInvLoc)
    {
        GameItemSlot pSlot = FenteDex.Singleton<PlayerInvManager>.GetInstance().GetItem(tInvLoc);

        if (pSlot == null)
        {
            return null;
        }
        return pSlot.GetSheet();
    }

    public class UseDesigner
    {
        public string[] args;

        public INVENTORY.TInvLocation tInvLoc;

        public UseDesigner(string[] args, INVENTORY.TInvLocation tInvLoc)
        {
            this.args = args;
            this.tInvLoc = tInvLoc;
        }
    }
}

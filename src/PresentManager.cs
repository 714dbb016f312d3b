using System.Collections.Generic;
using Common;
using FenteDex;
using T3Sheets;
using ZenraLix;

/// <summary>
/// The presents (gifts, compensations, rank and charge rewards) that the server holds for the
/// player, as its present lists give them; they are taken through MsgPresent.
/// </summary>
public class PresentManager : Singleton<PresentManager>
{
    public class SActivePresentItem
    {
        public uint ItemSheetId;
        public uint ItemCount;
        public ItemSheet itemSheet;
    }

    /// <summary>
    /// Status 0: not reached yet, 1: can be taken, 2: taken.
    /// </summary>
    public class SActivePresent
    {
        public uint ActiveId;
        public int Type;
        public byte Status;
        public SActivePresentItem[] ActiveItems;
    }

    private List<SActivePresent> mPresents = new List<SActivePresent>();
    private VoidDelegate mListChanged;

    public void RegisterPresentListChangedHandle(VoidDelegate fun) { mListChanged += fun; }
    public void UnRegisterPresentListChangedHandle(VoidDelegate fun) { mListChanged -= fun; }

    public void WantGetPresentListFromServer()
    {
        T3MsgHandle.MsgPresent.SendGetPresentList();
    }

    public void WantGetPresent(uint activeId)
    {
        T3MsgHandle.MsgPresent.SendGetPresent(activeId);
    }

    public List<SActivePresent> GetPresents()
    {
        return mPresents;
    }

    public List<SActivePresent> GetPresentsByType(int type)
    {
        return mPresents.FindAll(p => p.Type == type);
    }

    public int GetPresentListCount(bool onlyCanGet)
    {
        return onlyCanGet ? mPresents.FindAll(p => p.Status == 1).Count : mPresents.Count;
    }

    public bool HavePresent(uint activeId)
    {
        return mPresents.Exists(p => p.ActiveId == activeId && p.Status == 1);
    }

    /// <summary>
    /// The whole list: a count, then each present.
    /// </summary>
    public void ImpulsePersentList(ref BitMemStream bms)
    {
        mPresents.Clear();
        ReadPresents(ref bms);
    }

    /// <summary>
    /// Changed presents only: each replaces the present of its id.
    /// </summary>
    public void ImpulsePersentListEx(ref BitMemStream bms)
    {
        ReadPresents(ref bms);
    }

    // present: id, type, status, item count, then each item's sheet id and count
    private void ReadPresents(ref BitMemStream bms)
    {
        uint count = 0;
        bms.Serial(ref count);
        for (uint i = 0; i < count; ++i)
        {
            SActivePresent present = new SActivePresent();
            bms.Serial(ref present.ActiveId);
            bms.Serial(ref present.Type);
            bms.Serial(ref present.Status);
            byte itemCount = 0;
            bms.Serial(ref itemCount);
            present.ActiveItems = new SActivePresentItem[itemCount];
            for (int j = 0; j < itemCount; ++j)
            {
                SActivePresentItem item = new SActivePresentItem();
                bms.Serial(ref item.ItemSheetId);
                bms.Serial(ref item.ItemCount);
                item.itemSheet = Singleton<SheetManager>.GetInstance().GetItemSheet(item.ItemSheetId);
                present.ActiveItems[j] = item;
            }
            mPresents.RemoveAll(p => p.ActiveId == present.ActiveId);
            mPresents.Add(present);
        }
        if (mListChanged != null)
        {
            mListChanged();
        }
        RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEGiftStateChange);
    }
}

/*
 * Mirrors the consignment market from server messages. A full message replaces a whole list,
 * either the search page or the player's own consignments, along with its totals. A single-item
 * message adds, replaces or removes one entry matched by consignment id, and passes that entry or
 * id as the event parameter. Each handler reads the stream field by field, so the read order must
 * match what the server writes.
 */
using System.Collections.Generic;
using Common;
using FenteDex;
using ZenraLix;

/// <summary>
/// The consignment market as the server sends it: the page of goods found by the last search
/// (with the number of all matches and whether the page is the last) and the player's own
/// consignments (with how many the player may have). Each change is passed on as an event.
/// </summary>
public class ConsignManager : Singleton<ConsignManager>
{
    public List<ConsignGoods> mConsignList = new List<ConsignGoods>();
    public List<MyConsign> mMyConsignList = new List<MyConsign>();
    public uint mConsignCount;
    /// <summary>
    /// Starts at 1 before any search result arrives.
    /// </summary>
    public int mEndFlag = 1;
    uint mMyConsignMax;

    public bool CanConsignMore()
    {
        // The limit is zero until OnRecievedMyConsign reads it, so no further consignment is
        // allowed before the first own list arrives.
        return mMyConsignList.Count < mMyConsignMax;
    }

    public void OnRecieveConsingGoods(ref BitMemStream stream)
    {
        uint count = 0;
        // Field order: total matches, end flag, goods on this page, then each goods record.
        stream.Serial(ref mConsignCount);
        stream.Serial(ref mEndFlag);
        stream.Serial(ref count);
        mConsignList.Clear();
        for (uint i = 0; i < count; ++i)
        {
            ConsignGoods goods = new ConsignGoods();
            goods.Serial(ref stream);
            mConsignList.Add(goods);
        }
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEConsignListFlush);
    }

    public void OnRemoveConsign(ref BitMemStream stream)
    {
        ulong id = 0;
        stream.SerialUInt64(ref id);
        // Removing an id that is not on the page still raises the event.
        mConsignList.RemoveAll(goods => goods._ConsignId == id);
        AddEvent(GameEventID.GERemoveConsign, id);
    }

    public void OnRecievedMyConsign(ref BitMemStream stream)
    {
        uint count = 0;
        stream.Serial(ref mMyConsignMax);
        stream.Serial(ref count);
        mMyConsignList.Clear();
        for (uint i = 0; i < count; ++i)
        {
            mMyConsignList.Add(ReadMyConsign(ref stream));
        }
        ClientEventManager.GetInstance().AddEvent(GameEventID.GEMyConsignFlus);
    }

    public void AddMyConsign(ref BitMemStream stream)
    {
        MyConsign consign = ReadMyConsign(ref stream);
        mMyConsignList.Add(consign);
        AddEvent(GameEventID.GEAddMyConsign, consign);
    }

    public void OnUpdateMyConsign(ref BitMemStream stream)
    {
        MyConsign consign = ReadMyConsign(ref stream);
        // An update for an id that is not in the player's list is dropped without an event.
        int index = mMyConsignList.FindIndex(c => c._ConsignId == consign._ConsignId);
        if (index < 0)
        {
            return;
        }
        mMyConsignList[index] = consign;
        AddEvent(GameEventID.GEUpdateMyConsign, consign);
    }

    public void OnRemoveMyConsign(ref BitMemStream stream)
    {
        ulong id = 0;
        stream.SerialUInt64(ref id);
        // As with the search page, an unknown id still raises the event.
        mMyConsignList.RemoveAll(c => c._ConsignId == id);
        AddEvent(GameEventID.GERemoveMyConsign, id);
    }

    static MyConsign ReadMyConsign(ref BitMemStream stream)
    {
        MyConsign consign = new MyConsign();
        consign.Serial(ref stream);
        return consign;
    }

    static void AddEvent(GameEventID id, object param)
    {
        // If AddEvent gives no event, the parameter is dropped.
        ClientEvent eve = ClientEventManager.GetInstance().AddEvent(id);
        if (eve != null)
        {
            eve.AddParameter(param);
        }
    }
}

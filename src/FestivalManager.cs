/*
 * Keeps the list of festival activity ids sent by the server and turns it into display strings
 * from festival activity sheets. OnFestActivityReceived replaces the id list from a bit stream,
 * raises GEFestivalChange and switches the festival state tip on or off. The name, long name and
 * description getters then rebuild their lists from the sheets on each call. Until the first
 * message arrives, the getters return null.
 */
using System.Collections.Generic;
using Common;
using FenteDex;
using T3MsgHandle;
using ZenraLix;
using T3Sheets;
using T3StringManager;

public class FestivalManager : Singleton<FestivalManager>
{
    private bool mIsLoad;

    public List<uint> mFestList;

    private List<string> mName;

    private List<string> mLName;

    private List<string> mDes;

    public FestivalManager()
    {
    }

    public void Init()
    {
        this.Clear();
    }

    public void Clear()
    {
        // The list objects are emptied but kept, so once ids have been received the getters return
        // empty lists rather than null.
        if (this.mFestList != null)
        {
            this.mFestList.Clear();
        }
        if (this.mName != null)
        {
            this.mName.Clear();
        }
        if (this.mDes != null)
        {
            this.mDes.Clear();
        }
    }

    /// <summary>
    /// Returns the manager's own list, cleared and refilled on every call. Ids without a sheet are
    /// skipped, so positions may not line up with mFestList.
    /// </summary>
    public List<string> GetNameList()
    {
        if (this.mFestList == null)
        {
            return null;
        }
        if (this.mName == null)
        {
            this.mName = new List<string>();
        }
        this.mName.Clear();
        for (int i = 0; i < this.mFestList.Count; i++)
        {
            FestActivitySheet festActivitySheet = Singleton<SheetManager>.GetInstance().GetFestActivitySheet(this.mFestList[i]);
            if (festActivitySheet != null)
            {
                this.mName.Add(festActivitySheet.NameTab);
            }
        }
        return this.mName;
    }

    /// <summary>
    /// Same rebuild as GetNameList, but from each sheet's description content; the returned list is
    /// reused on the next call.
    /// </summary>
    public List<string> GetDesContentList()
    {
        if (this.mFestList == null)
        {
            return null;
        }
        if (this.mDes == null)
        {
            this.mDes = new List<string>();
        }
        this.mDes.Clear();
        for (int i = 0; i < this.mFestList.Count; i++)
        {
            FestActivitySheet festActivitySheet = Singleton<SheetManager>.GetInstance().GetFestActivitySheet(this.mFestList[i]);
            if (festActivitySheet != null)
            {
                this.mDes.Add(festActivitySheet.DescContent);
            }
        }
        return this.mDes;
    }

    /// <summary>
    /// Same rebuild again, from each sheet's long name.
    /// </summary>
    public List<string> GetLNameList()
    {
        if (this.mFestList == null)
        {
            return null;
        }
        if (this.mLName == null)
        {
            this.mLName = new List<string>();
        }
        this.mLName.Clear();
        for (int i = 0; i < this.mFestList.Count; i++)
        {
            FestActivitySheet festActivitySheet = Singleton<SheetManager>.GetInstance().GetFestActivitySheet(this.mFestList[i]);
            if (festActivitySheet != null)
            {
                this.mLName.Add(festActivitySheet.LongName);
            }
        }
        return this.mLName;
    }



    /// <summary>
    /// The stream holds an int count followed by that many uint ids. A count of 0 or less leaves
    /// the list empty.
    /// </summary>
    public void OnFestActivityReceived(ref BitMemStream bms)
    {
        if (this.mFestList == null)
        {
            this.mFestList = new List<uint>();
        }
        this.mFestList.Clear();
        int num = 0;
        bms.Serial(ref num);
        uint item = 0u;
        for (int i = 0; i < num; i++)
        {
            bms.Serial(ref item);
            this.mFestList.Add(item);
        }
        // The event parameter is the last id read, or 0 when none was read.
        ClientEvent nextEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(GameEventID.GEFestivalChange);
        if (null != nextEvent)
        {
            nextEvent.SetID(GameEventID.GEFestivalChange);
            nextEvent.AddParameter(item);
        }
        // The tip is turned on whenever at least one festival id is present, and off otherwise.
        if (this.mFestList != null && this.mFestList.Count > 0)
        {
            Singleton<FenteDex.StateTipManager>.GetInstance().ChangeState(true, StateTipType.FestivalActivity, StateTipStatus.Unknown, 0u);
        }
        else
        {
            Singleton<FenteDex.StateTipManager>.GetInstance().ChangeState(false, StateTipType.FestivalActivity, StateTipStatus.Unknown, 0u);
        }
    }

    public void RequireFestInfo()
    {
        MsgActivity.RequireFestInfo();
    }
}

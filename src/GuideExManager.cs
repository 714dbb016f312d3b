/*
 * Queues guide entries loaded from XML in response to game events and opens the PNF_NewFunction
 * panel to present them. Load fills mGuideExInfos, and Init registers handlers on
 * ClientEventManager. Each handler filters entries by mType and then by mKey or mId, appends
 * matches to the static dataQueue, and calls showWindow. showWindow opens the panel only when it
 * isn't already visible and the current map is listed in NewbieLand. Callers drain the queue in
 * order through hasData and getCurrentData. OnUpdate must be driven by the caller for hourly
 * entries, and Free unregisters the handlers and resets the shared state through Clear.
 */
using Common;
using System.Collections.Generic;
using FenteDex;
using T3MsgHandle;
using Type=System.Type;
using UnityEngine;
using System.Text;
using Assets.Scripts.Logic.Utility;

/// <summary>
/// Holds one link string; GuideExInfo keeps a list of these in mLinkList.
/// </summary>
public class LinkInfo
{
    public string mLinkInfo = string.Empty;
}

/// <summary>
/// One guide entry as read by GenericXmlSerializer in Load: mType decides which handler considers
/// it, mKey is the value that handler matches against, and mId is what findConfig looks up.
/// </summary>
public class GuideExInfo
{
    public string mId;
    public string mAtlas;
    public string mSprite;
    public List<LinkInfo> mLinkList;
    public string mContent;
    public string mShape;
    public string mType;
    public string mKey;
}

class GuideExManager : Singleton<GuideExManager>
{

    /// <summary>
    /// Starts empty and is replaced wholesale by Load, so handlers match nothing until Load has
    /// run.
    /// </summary>
    public List<GuideExInfo> mGuideExInfos = new List<GuideExInfo>();
    public int mLinkIndex = 0;
    /// <summary>
    /// Seconds accumulated by OnUpdate since its last wall-clock check.
    /// </summary>
    private float timeCount = 0.0f;

    /// <summary>
    /// Entry most recently popped by getCurrentData; it keeps that value after the queue empties,
    /// until Clear.
    /// </summary>
    public static GuideExInfo currentInfo = null;
    /// <summary>
    /// Time.time stamped by showWindow and OnGuideExBegin, whether or not the panel actually opens.
    /// </summary>
    public static float beginTime = 0.0f;
    public static bool isInAutoPlay = false;
    /// <summary>
    /// Static FIFO of entries waiting to be shown, shared by every handler; nothing removes
    /// duplicates, so an entry is queued again each time its event repeats before the queue is
    /// drained.
    /// </summary>
    public static List<GuideExInfo> dataQueue = new List<GuideExInfo>();

    public void Init()
    {
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GENEWFUNCTIONOPEN, OnNewFunctionOpen);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEGuideExBegin, OnGuideExBegin);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOnLevelUp, OnLevelUp);

        // The scene-load event is chosen from HardWareQuality.mSplitSceneLoaded at registration
        // time. Free chooses again with the flag's current value, so the flag must read the same
        // at both calls for this handler to be removed.
        if (HardWareQuality.mSplitSceneLoaded)
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd2, OnLoadSceneEnd);
        else
            RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);

        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOnLoginGameComplete, OnLoginGameEnd);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEEnergyChanged, OnEnergyChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEOnItemChanged, OnItemChanged);
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(GameEventID.GEStroyGuideInfo, OnStoryGuide);
    }

    public void Free()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GENEWFUNCTIONOPEN, OnNewFunctionOpen);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEGuideExBegin, OnGuideExBegin);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOnLevelUp, OnLevelUp);
        
        if(HardWareQuality.mSplitSceneLoaded)
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GELoadSceneEnd2, OnLoadSceneEnd);
        else
            RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GELoadSceneEnd, OnLoadSceneEnd);

        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOnLoginGameComplete, OnLoginGameEnd);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEEnergyChanged, OnEnergyChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEOnItemChanged, OnItemChanged);
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(GameEventID.GEStroyGuideInfo, OnStoryGuide);
        Clear();
    }

    public void Clear ()
    {
        currentInfo = null;
        beginTime = 0.0f;
        isInAutoPlay = false;
        dataQueue.Clear();
        mGuideExInfos.Clear();
        mLinkIndex = 0;
        timeCount = 0.0f;
    }

    public void Load (byte[] guideExText)
    {
        // A null buffer leaves the current entries untouched; otherwise the bytes are decoded as
        // UTF-8 and the parsed list replaces mGuideExInfos entirely.
        if (guideExText == null)
        {
            return;
        }
        string tText = System.Text.Encoding.UTF8.GetString(guideExText);
        mGuideExInfos = GenericXmlSerializer.ReadFromXmlString<List<GuideExInfo>>(tText);
    }

    /// <summary>
    /// Queues the entry whose mId equals the event's first string parameter, then tries to open the
    /// panel.
    /// </summary>
    void OnStoryGuide (ClientEvent eve)
    {
        string key = string.Empty;
        eve.GetParameterString(ref key,0);
        if(findConfig(key))
        {
            showWindow();
        }
    }

    void OnItemChanged (ClientEvent eve)
    {
        string item = string.Empty;
        eve.GetParameterString(ref item, 0);
        // uint.Parse throws on an empty or non-numeric parameter and nothing here catches it;
        // items with itemClassValue below 4 are ignored.
        T3Sheets.ItemSheet iItem = Singleton<SheetManager>.GetInstance().GetItemSheet(uint.Parse(item));
        if (iItem == null || iItem.itemClassValue < 4)
        {
            return;
        }
        if (!isEquip(iItem) && !isDesign(iItem))
        {
            return;
        }
        // Design and equipment items reach the loop; the ZhuangBei case fires for equipment.
        if (isDesign(iItem) || isEquip(iItem))
        {
            List<GuideExInfo> tInfo = getGuideExInfos("GetItem");
            if (tInfo == null)
            {
                return;
            }
            bool bFind = false;
            // Each GetItem entry is tested against all three keys, so one item can queue several
            // entries: ZhuangBei for equipment, JuanZhou for a designer item that IsPropDesigner
            // rejects, DaoJuJuanZhou for one it accepts.
            for (int i = 0; i < tInfo.Count; i++)
            {
                GuideExInfo info = tInfo[i];
                if (info == null || info.mKey == null)
                {
                    continue;
                }
                if (info.mKey.Equals("ZhuangBei") && isEquip(iItem))
                {
                    dataQueue.Add(info);
                    bFind = true;
                }
                if (info.mKey.Equals("JuanZhou") && isDesign(iItem) && !Singleton<ItemCombineListSheet2Manager>.GetInstance().IsPropDesigner(iItem.sheetID.Name))
                {
                    dataQueue.Add(info);
                    bFind = true;
                }
                if (info.mKey.Equals("DaoJuJuanZhou") && isDesign(iItem) && Singleton<ItemCombineListSheet2Manager>.GetInstance().IsPropDesigner(iItem.sheetID.Name))
                {
                    dataQueue.Add(info);
                    bFind = true;
                }
            }
            if (bFind)
            {
                showWindow();
            }
        }
    }

    void OnEnergyChanged (ClientEvent eve)
    {
        string eng = string.Empty;
        eve.GetParameterString(ref eng,0);
        List<GuideExInfo> tInfo = getGuideExInfos("FullErengy");
        if (tInfo == null)
        {
            return;
        }
        bool bFind = false;
        // Only the exact string "100" counts; then every FullErengy entry is queued in list order,
        // whatever its mKey.
        if (eng.Equals("100"))
        {
            for (int i = 0; i < tInfo.Count; i++)
            {
                dataQueue.Add(tInfo[i]);
                bFind = true;
            }
        }

        if (bFind)
        {
            showWindow();
        }
    }

    void OnLoginGameEnd (ClientEvent eve)
    {
        // Login entries are queued only while SignUpManager reports state 2.
        if (Singleton<SignUpManager>.GetInstance().GetState() != 2)
        {
            return;
        }
        List<GuideExInfo> tInfo = getGuideExInfos("LoginGame");
        if (tInfo == null)
        {
            return;
        }
        bool bFind = false;
        // Every LoginGame entry is queued; mKey is not consulted.
        for (int i = 0; i < tInfo.Count; i++)
        {
            dataQueue.Add(tInfo[i]);
            bFind = true;
        }

        if (bFind)
        {
            showWindow();
        }
    }

    void OnFullEnergy (ClientEvent eve)
    {
        string eng = string.Empty;
        eve.GetParameterString(ref eng, 0);
        bool bFind = false;
        List<GuideExInfo> tInfo = null;
        tInfo = getGuideExInfos("FullEnergy");
        if (tInfo == null)
        {
            return;
        }
        for (int i = 0; i < tInfo.Count; i++)
        {
            GuideExInfo info = tInfo[i];
            if (info == null || info.mKey == null)
            {
                continue;
            }
            if (info.mKey.Equals(eng))
            {
                dataQueue.Add(info);
                bFind = true;
            }
        }

        if (bFind)
        {
            showWindow();
        }
    }

    void OnLoadSceneEnd(ClientEvent eve)
    {
        // Opens the panel after a scene load only on map 9, only when entries are queued, and only
        // if the panel isn't already showing; unlike showWindow, it skips isInSafeZone and leaves
        // beginTime alone.
        if (GameUIManager.instance.IsPanelVisible("PNF_NewFunction") || Singleton<GameClient>.GetInstance().getCurrentMapId() != 9)
        {
            return;
        }
        // The singleton instance reads the same static dataQueue, so this is equivalent to calling
        // hasData directly.
        if (!(Singleton<GuideExManager>.GetInstance().hasData()))
        {
            return;
        }
        GameUIManager.instance.ShowWindow("PNF_NewFunction");
    }

    void OnNewFunctionOpen (ClientEvent eve)
    {
        string item = string.Empty;
        eve.GetParameterString(ref item, 0);
        // The parameter must be an exact, case-sensitive Window member name. Otherwise Enum.Parse
        // throws, and the empty catch drops the event, as it does any exception from
        // MsgDebug.openFunc; nothing is queued here either way.
        try
        {
            Window newWindow = (Window)System.Enum.Parse(typeof(Window), item);
            MsgDebug.openFunc(newWindow);
        }
        catch
        {

        }
    }

    public void OnLevelUp(ClientEvent eve)
    {
        if (dataQueue == null)
        {
            return;
        }
        List<GuideExInfo> tInfo = null;
        bool bFind = false;
        tInfo = getGuideExInfos("LevelUp");
        if (tInfo == null)
        {
            return;
        }
        string level = string.Empty;
        eve.GetParameterString(ref level,0);
        for (int i = 0; i < tInfo.Count; i++)
        {
            GuideExInfo info = tInfo[i];
            if (info == null || info.mKey == null)
            {
                continue;
            }
            // mKey holds a comma-separated list of levels. With mKey "10,20,30" and level "20",
            // the second token matches, the entry is queued once and the inner loop stops. Tokens
            // are not trimmed, so "10, 20" yields " 20", which never equals "20".
            string[] key = info.mKey.Split(',');
            if (key == null)
            {
                return;
            }
            for (int j = 0; j < key.Length; j++)
            {
                if (key[j].Equals(level))
                {
                    dataQueue.Add(info);
                    bFind = true;
                    break;
                }
            }
        }

        if (bFind)
        {
            showWindow();
        }
    }

    public void OnGuideExBegin (ClientEvent eve)
    {
        // beginTime is stamped before the lookup, so it changes even when no entry has the
        // requested id.
        beginTime = Time.time;
        string id = string.Empty;
        eve.GetParameterString(ref id,0);
        if (!findConfig(id))
        {
            return;
        }
        showWindow();
    }

    /// <summary>
    /// Builds a new list of entries whose mType equals type, in load order. It is empty rather than
    /// null when nothing matches, so callers' null checks catch only a null mGuideExInfos, and an
    /// empty result just leaves bFind false.
    /// </summary>
    private List<GuideExInfo> getGuideExInfos (string type)
    {
        if (mGuideExInfos == null)
        {
            return null;
        }
        List<GuideExInfo> geis = new List<GuideExInfo>();
        for (int i = 0; i < mGuideExInfos.Count; i++)
        {
            if (mGuideExInfos[i] == null)
            {
                continue;
            }
            if (mGuideExInfos[i].mType.Equals(type))
            {
                geis.Add(mGuideExInfos[i]);
            }
        }
        return geis;
    }

    /// <summary>
    /// Pops the head of dataQueue in FIFO order and records it in currentInfo; on an empty queue it
    /// returns null without clearing currentInfo.
    /// </summary>
    public GuideExInfo getCurrentData ()
    {
        if (dataQueue == null)
        {
            return null;
        }
        if (dataQueue.Count != 0)
        {
            currentInfo = dataQueue[0];
            dataQueue.Remove(dataQueue[0]);
            return currentInfo;
        }
        return null;
    }

    public bool hasData ()
    {
        if (dataQueue == null)
        {
            return false;
        }
        if (dataQueue.Count != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Queues only the first entry whose mId equals key and reports whether one was found; later
    /// entries with the same id are never reached.
    /// </summary>
    private bool findConfig(string key)
    {
        if (mGuideExInfos == null)
        {
            return false;
        }
        for (int i = 0; i < mGuideExInfos.Count; i++)
        {
            if (mGuideExInfos[i] == null)
            {
                continue;
            }
            if (mGuideExInfos[i].mId.Equals(key))
            {
                dataQueue.Add(mGuideExInfos[i]);
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// True when the current map id appears anywhere in Setting.NewbieLand; a null list means
    /// false.
    /// </summary>
    public bool isInSafeZone ()
    {
        bool b = false;

        List<int> tMapId = xyjClient.Setting.NewbieLand;
        if (tMapId == null)
        {
            return false;
        }
        for (int i = 0, imax = tMapId.Count; i < imax; i++ )
        {
            if (tMapId[i] == Singleton<GameClient>.GetInstance().getCurrentMapId())
            {
                b = true;
            }
        }

        return b;
    }

    public void showWindow ()
    {
        beginTime = Time.time;
        // When the panel is already visible or the player is outside a NewbieLand map, the queued
        // entries stay in dataQueue for a later showWindow or scene load.
        if (GameUIManager.instance.IsPanelVisible("PNF_NewFunction")|| !isInSafeZone())
        {
            return;
        }
        GameUIManager.instance.ShowWindow("PNF_NewFunction");
    }

    public void OnUpdate (float deltaTime)
    {
        timeCount += deltaTime;
        // Wall-clock checks run once timeCount exceeds one second, after which it resets to zero,
        // so checks land slightly more than a second apart.
        if (timeCount > 1.0f)
        {
            System.DateTime t = System.DateTime.Now;
            int hour = t.Hour;
            int min = t.Minute;
            int com = t.Second;
            // Hourly entries fire only when a check lands on minute 0, second 0. mKey is compared
            // with the hour without padding, so at 09:00:00 the key must be "9", and only the
            // first matching entry is queued.
            if (min == 0 && com == 0)
            {
                List<GuideExInfo> tInfo = getGuideExInfos("Hour");
                if (tInfo == null)
                {
                    return;
                }
                bool bFind = false;
                for (int i = 0; i < tInfo.Count; i++)
                {
                    if (tInfo[i].mKey.Equals(hour.ToString()))
                    {
                        dataQueue.Add(tInfo[i]);
                        bFind = true;
                        break;
                    }
                }
                if (bFind)
                {
                    showWindow();
                }
            }
            timeCount = 0.0f;
        }
    }

    private bool isEquip (T3Sheets.ItemSheet item)
    {
        if (item == null)
        {
            return false;
        }
        // Relies on TItemType ordering: every value from Clothes through Flag inclusive counts as
        // equipment.
        if ((item.m_ItemType >= Common.TItemType.Clothes) && item.m_ItemType <= Common.TItemType.Flag)
        {
            return true;
        }

        return false;
    }

    private bool isDesign (T3Sheets.ItemSheet item)
    {
        if (item == null)
        {
            return false;
        }
        if (item.m_ItemType == Common.TItemType.Designer)
        {
            return true;
        }

        return false;
    }
}

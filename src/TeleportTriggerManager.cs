/*
 * Reacts to teleport trigger events: Init registers OnTeleportTrigger with the client event
 * manager and Free removes it, so the two must be paired. LoadConfig fills a list of per-sheet
 * configs from XML, each naming an event type and a colon-separated Trigger string. When the
 * player enters or leaves a trigger, the entity's NPC type picks the action. For EnterDgTp, the
 * config found by the entity's sheet name chooses between the EnterYeWai confirm flow and opening
 * the dungeon information panel. The confirm flow ends in OnEnterYeWai, which adds a GEEnterWild
 * event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using UnityEngine;
using T3Sheets;
using FenteDex;
using T3StringManager;
using System.Xml;

public class TeleportTriggerManager : Singleton<TeleportTriggerManager>
{
    /// <summary>
    /// Unknown is the first member, so a TeleSheet with no EventType attribute also gets it by
    /// default.
    /// </summary>
    enum EventType
    {
        Unknown,
        EnterYeWai,
        OpenDunMap,
    }

    class TeleportConfig
    {
        public string mSheetName;
        public EventType mEventType;
        public string mTrigger;
    }

    /// <summary>
    /// LoadConfig only appends to this list; when sheet names repeat, GetConfigInfo returns the
    /// earliest entry.
    /// </summary>
    List<TeleportConfig> mConfigs = new List<TeleportConfig>();

    public void Init()
    {
        RealSingleton<ClientEventManager>.GetInstance().AddProcessFunction(Common.GameEventID.GETeleportTrigger, OnTeleportTrigger);
    }

    public void Free()
    {
        RealSingleton<ClientEventManager>.GetInstance().RemoveProcessFunction(Common.GameEventID.GETeleportTrigger, OnTeleportTrigger);
    }

    public void LoadConfig(string xmlText)
    {
        XmlReader xmlReader = XmlReader.Create(new StringReader(xmlText));
        if (xmlReader == null)
        {
            Debug.LogError("xmlReader null");
            return;
        }

        while (xmlReader.Read())
        {
            // MoveToContent skips whitespace, comments and similar nodes; anything that is not an
            // element start, end elements included, is ignored.
            if (XmlNodeType.Element != xmlReader.MoveToContent())
            {
                continue;
            }

            if (xmlReader.Name == "TeleSheet")
            {
                TeleportConfig cfg = new TeleportConfig();
                // Missing attributes leave the fields at their defaults: null strings and
                // EventType.Unknown.
                if (xmlReader.HasAttributes)
                {
                    if (xmlReader.GetAttribute("SheetName") != null)
                    {
                        cfg.mSheetName = xmlReader.GetAttribute("SheetName");
                    }

                    if (xmlReader.GetAttribute("EventType") != null)
                    {
                        string et = xmlReader.GetAttribute("EventType");
                        try
                        {
                            // Parsing ignores case and surrounding spaces, so " opendunmap " is
                            // accepted; an unknown name throws, is logged, and becomes Unknown.
                            cfg.mEventType = (EventType)System.Enum.Parse(typeof(EventType), et.Trim(), true);
                        }
                        catch (Exception ex)
                        {
                            Debug.LogWarning(ex);
                            cfg.mEventType = EventType.Unknown;
                        }
                    }

                    if (xmlReader.GetAttribute("Trigger") != null)
                    {
                        cfg.mTrigger = xmlReader.GetAttribute("Trigger");
                    }
                }

                mConfigs.Add(cfg);
            }
        }

        xmlReader.Close();
    }

    void OnTeleportTrigger(ClientEvent eve)
    {
        if (eve == null)
        {
            return;
        }

        bool isTrigger = true;
        SimpleEntity splEntity = null;
        SimpleNpcType simpleNpcType = SimpleNpcType.Unknown;
        string sheetName = string.Empty;
        // Parameter 0 is the enter (true) or exit (false) flag set by TeleportTrigger.
        eve.GetParameterBool(ref isTrigger, 0);
        if (eve.GetParametersCout() > 1)
        {
            splEntity = eve.GetParameter<SimpleEntity>(1);
        }
        // Without an entity the type stays Unknown and both switches fall through to default,
        // doing nothing.
        if (splEntity != null)
        {
            simpleNpcType = splEntity.GetSimpleNpcType();
            sheetName = splEntity.GetEntitySheetName();
        }

        if (isTrigger)
        {
            switch (simpleNpcType)
            {
                case SimpleNpcType.Teleport:
                    break;
                // The config is looked up by the entity's sheet name; no config or an Unknown type
                // does nothing.
                case SimpleNpcType.EnterDgTp:
                    {
                        TeleportConfig cfg = GetConfigInfo(sheetName);
                        if (cfg == null)
                        {
                            break;
                        }
                        if (cfg.mEventType == EventType.EnterYeWai)
                        {
                            EnterYeWai(cfg.mTrigger);
                        }
                        else if (cfg.mEventType == EventType.OpenDunMap)
                        {
                            OpenDunMap(cfg.mTrigger);
                        }  
                    }
                    break;
                // Handled the same on enter and on exit: the story-playing flag is cleared before
                // leaving the dungeon.
                case SimpleNpcType.LeaveDgTp:
                    Singleton<StoryManager>.GetInstance().mIsPlayingStory = false;
                    Singleton<DungeonManager>.GetInstance().LeaveDungeon();
                    break;
                case SimpleNpcType.EnterWildTp:
                    Singleton<PvPManager>.GetInstance().EnterWild();
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (simpleNpcType)
            {
                case SimpleNpcType.Teleport:
                    break;
                // On exit the dungeon information panel that OpenDunMap shows is hidden if
                // visible, whatever the config says.
                case SimpleNpcType.EnterDgTp:
                    if (GameUIManager.instance.IsPanelVisible(Common.PanelID.PDS_DungeonInformation))
                    {
                        GameUIManager.instance.ShowWindow(Common.PanelID.PDS_DungeonInformation, false);
                    }

                    {
                        TeleportConfig cfg = GetConfigInfo(sheetName);
                        if (cfg == null)
                        {
                            break;
                        }
                        // For EnterYeWai configs, the confirm window shown by EnterYeWai is closed
                        // when the player walks out.
                        if (cfg.mEventType == EventType.EnterYeWai)
                        {
                            Singleton<AffrimManager>.GetInstance().HideAffrimWindow();
                        }
                    }
                    break;
                case SimpleNpcType.LeaveDgTp:
                    Singleton<StoryManager>.GetInstance().mIsPlayingStory = false;
                    Singleton<DungeonManager>.GetInstance().LeaveDungeon();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Linear search returning the first non-null config whose sheet name is equal, or null.
    /// </summary>
    TeleportConfig GetConfigInfo(string sheetName)
    {
        for (int i = 0, cnt = mConfigs.Count; i < cnt; i++)
        {
            if (mConfigs[i] != null && mConfigs[i].mSheetName == sheetName)
            {
                return mConfigs[i];
            }
        }
        return null;
    }

    /// <summary>
    /// param has the form "A:B": A selects the DungeonSheet whose LevelDescValue is the level the
    /// player must reach, and B is stored in AffrimManager for OnEnterYeWai. Parts past the second
    /// are ignored. Fewer than two parts, an unknown sheet or no user entity end the call silently.
    /// </summary>
    void EnterYeWai(string param)
    {
        if (param == null || param == string.Empty)
        {
            return;
        }

        string[] strtemp = param.Split(':');
        if (strtemp.Length < 2)
        {
            return;
        }

        DungeonSheet tSheet = Singleton<SheetManager>.GetInstance().GetDungeonSheet(strtemp[0]);
        if (tSheet == null)
        {
            return;
        }

        UserEntity entity = Singleton<EntityManager>.GetInstance().GetUserEntity();
        if (null == entity)
        {
            return;
        }

        // A player below the sheet's level only gets a message formatted with that level.
        if (entity.GetLevelValue() < tSheet.LevelDescValue)
        {
            RSingleton<MessageCodeMgr>.GetInstance().ShowClauseText(string.Format(StringManagerParser.instance().GetStaticStringVal("TeleportYeWaiLimit"), tSheet.LevelDescValue));
            return;
        }

        // The param list is cleared first so that index 0 in OnEnterYeWai is B.
        Singleton<AffrimManager>.GetInstance().ClearParam();
        Singleton<AffrimManager>.GetInstance().AddParam(strtemp[1]);
        Singleton<AffrimManager>.GetInstance().ShowAffrimWindow(string.Format(StringManagerParser.instance().GetStaticStringVal("TeleportYeWaiTip"), tSheet.LevelDescValue, tSheet.Name), OnEnterYeWai, null);
    }

    /// <summary>
    /// Confirm callback: sends GEEnterWild with the value EnterYeWai stored; if the list is empty
    /// by then, nothing is sent.
    /// </summary>
    void OnEnterYeWai()
    {
        if (Singleton<AffrimManager>.GetInstance().paramList.Count < 1)
        {
            return;
        }
        ClientEvent tEvent = RealSingleton<ClientEventManager>.GetInstance().AddEvent(Common.GameEventID.GEEnterWild);
        if (tEvent != null)
        {
            string mapSheetName = (string)Singleton<AffrimManager>.GetInstance().paramList[0];

            tEvent.AddParameter(mapSheetName);
        }
    }

    /// <summary>
    /// Needs at least four colon-separated parts, e.g. "a:b:c:d"; the first four go to the dungeon
    /// information panel as its show parameter and any extras are dropped. Nothing happens if the
    /// panel is already visible.
    /// </summary>
    void OpenDunMap(string param)
    {
        if (param == null || param == string.Empty)
        {
            return;
        }

        string[] strtemp = param.Split(':');
        if (strtemp.Length < 4)
        {
            return;
        }

        if (!GameUIManager.instance.IsPanelVisible(Common.PanelID.PDS_DungeonInformation))
        {
            List<string> list = new List<string> { strtemp[0], strtemp[1], strtemp[2], strtemp[3] };
            GameUIManager.instance.ShowWindow(Common.PanelID.PDS_DungeonInformation, true, list);
        }
    }
}

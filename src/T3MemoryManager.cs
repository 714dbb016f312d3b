/*
 * Central lifecycle for the client's managers and data singletons. Init starts the config,
 * resource, localization and gameplay managers, and ConfigLoaded initialises a second group,
 * ending with the sheet-built dungeon lists and audio. Free tears everything down through
 * ClearStaticData, ClearSysData and ClearConfigData, in that order. ConnectedInScence resets
 * per-scene state and is also run from ClearSysData. It ends in ReleaseMomory, which unloads
 * unused Unity assets and forces a garbage collection. One static instance is kept, created by
 * CreateInstance.
 */
using System;
using System.Linq;
using UnityEngine;

using FenteDex;
using ZenraLix;
using T3StringManager;

using Common;
using T3MsgHandle;

public class T3MemoryManager
{
    public T3MemoryManager()
    {
    }

    /// <summary>
    /// Static instance shared by CreateInstance and GetInstance; it stays null until CreateInstance
    /// runs.
    /// </summary>
    private static T3MemoryManager smT3MemoryManager = null;

    /// <summary>
    /// Creates the instance on first call; later calls return that same object instead of building
    /// a new one.
    /// </summary>
    public static T3MemoryManager CreateInstance()
    {
        if (smT3MemoryManager != null)
        {
            return smT3MemoryManager;
        }

        smT3MemoryManager = new T3MemoryManager();
        return smT3MemoryManager;
    }

    /// <summary>
    /// Returns null if CreateInstance has not been called yet, so callers rely on the create call
    /// happening first.
    /// </summary>
    public static T3MemoryManager GetInstance()
    {
        return smT3MemoryManager;
    }

    /// <summary>
    /// Runs Init on the file database, resource, UI resource, version, string and localization
    /// managers before the long list of gameplay managers. The calls are plain and sequential with
    /// no error handling, so an exception in one stops every Init after it.
    /// </summary>
    public void Init()
    {
        FileDBManager.GetInstance().Init();

        ResourceConfigManager.instance.Init();
        UIResourceManager.instance.Init();
        FenteDex.Singleton<CharacterVersionManager>.GetInstance().Init();
        StringManagerParser.instance().Init();

        UILocalization.instance.Init();

        Singleton<StoryManager>.GetInstance().Init();
        
        Singleton<StoryGuideManager>.GetInstance().Init();
        Singleton<GuideExManager>.GetInstance().Init();
        Singleton<BattleScoreUpManager>.GetInstance().Init();
        Singleton<ExpressionManager>.GetInstance().Init();
        Singleton<GuideManager>.GetInstance().Init();
		Singleton<NpcFuncManager>.GetInstance().Init();
        Singleton<AssistantManager>.GetInstance().Init();
        Singleton<GroupManager>.GetInstance().Init();
        Singleton<NiuerRunManager>.GetInstance().Init();
        FenteDex.RSingleton<ZenraLix.DBRoot>.GetInstance().Init();
        FenteDex.SceneManager.GetInstance().Init();
        HeadBarInfoDataManager.instance.Init();
        FenteDex.RSingleton<MessageCodeMgr>.GetInstance().Init();
        Singleton<SheetManager>.GetInstance().Init();
        Singleton<VisualSlotManager>.GetInstance().Init();
        RealSingleton<PhraseSheetManager>.GetInstance().Init();
        Singleton<DungeonManager>.GetInstance().Init();
        Singleton<PetHouseManager>.GetInstance().Init();
        Singleton<PlayerMenuManager>.GetInstance().Init();
        Singleton<SkyFightManager>.GetInstance().Init();
        Singleton<GroupMeetManager>.GetInstance().Init();
        Singleton<PetSwapSkillManager>.GetInstance().Init();
        Singleton<ShowSthManager>.GetInstance().Init();
        Singleton<GroupBossManager>.GetInstance().Init();
        Singleton<StateTipManager>.GetInstance().Init();
        Singleton<AutoBattleManager>.GetInstance().Init();
        Singleton<TeleportTriggerManager>.GetInstance().Init();
        Singleton<QuestMgrEx>.GetInstance().Init();
        Singleton<GuideFx>.GetInstance().Init();
        PoolManager.Instance.Init();
        Singleton<CustomManager>.GetInstance().Init();
        Singleton<TeamManager>.GetInstance().Init();
        Singleton<PhraseManager>.GetInstance().Init();
        Singleton<GemSlotManager>.GetInstance().Init();
        Singleton<InviteManager>.GetInstance().Init();
        Singleton<PvPManager>.GetInstance().Init();
		Singleton<WorldBossManager>.GetInstance().Init();
		Singleton<GroupBuildingManager>.GetInstance().Init();
        Singleton<SuperTradeManager>.GetInstance().Init();
        Singleton<CangQiongPKManager>.GetInstance().Init();
        Singleton<FashionAdvanceManager>.GetInstance().Init();
        Singleton<ChargeManager>.GetInstance().Init();
        Singleton<TeamManager>.GetInstance().Init();
        Singleton<FestivalManager>.GetInstance().Init();
        Singleton<ClientEventExManager>.GetInstance().Init();
        Singleton<BattlefieldManager>.GetInstance().Init();
        Singleton<GoldenBagManager>.GetInstance().Init();
        Singleton<EquipSuggestionManager>.GetInstance().Init();
        Singleton<DailyActivitiesManager>.GetInstance().Init();
        Singleton<ItemNoticeManager>.GetInstance().Init();
        Singleton<CAttackListManager>.GetInstance().Init();
		Singleton<ChangeJonManager>.GetInstance().Init();
    }

    /// <summary>
    /// Initialises a second group of managers, most of which Init does not touch;
    /// BattlefieldManager is initialised in Init as well. It finishes by building DungeonManager's
    /// lists from sheets and initialising audio.
    /// </summary>
    public void ConfigLoaded()
    {
        Singleton<Riches>.GetInstance().Init();
        Singleton<ShortcutManager>.GetInstance().Init();
        Singleton<MenuManager>.GetInstance().Init();
        Singleton<TradeManager>.GetInstance().Init();
        Singleton<UIController>.GetInstance().Init();
        Singleton<UIUseFlag>.GetInstance().Init();
        Singleton<MagicWeaponManager>.GetInstance().Init();
        Singleton<ActivityManager>.GetInstance().Init();
        Singleton<TeamPvEManager>.GetInstance().Init();
        Singleton<VipManager>.GetInstance().Init();
        Singleton<BattlefieldManager>.GetInstance().Init();
        PlayerBuffManager.GetInstance().Init();
        Singleton<CharacteristicsManager>.GetInstance().Init();
        Singleton<ScoresManager>.GetInstance().Init();
		Singleton<BattlePropertyManager>.GetInstance().Init(); 
		Singleton<SpecialPropertyManager>.GetInstance().Init(); 
        Singleton<ShareManager>.GetInstance().Init();
        Singleton<DungeonManager>.GetInstance().InitAllListBySheet();
        Singleton<AudioManager>.GetInstance().InitAudio();
    }

    /// <summary>
    /// Full teardown: static login data first, then session and system state, then UI windows and
    /// configuration data.
    /// </summary>
    public void Free()
    {
        ClearStaticData();
        ClearSysData();
        ClearConfigData(true);
    }

    /// <summary>
    /// Frees the login manager's data and the teleport trigger manager; only these two are touched
    /// here.
    /// </summary>
    public void ClearStaticData()
    {
        // login clear static data
        FenteDex.Singleton<LoginManager>.GetInstance().Free();
        Singleton<TeleportTriggerManager>.GetInstance().Free();
    }
    /// <summary>
    /// Removes all windows and clears loaded configuration and the managers built on it. The four
    /// instance-based managers at the top, and SheetManager, are null-checked, so they are simply
    /// skipped when missing; the other singleton calls have no such check.
    /// </summary>
    public void ClearConfigData(bool bExit = false)
    {
        if (GameUIManager.instance != null)
        {
            GameUIManager.instance.RemoveAllWindow();
        }

        if(ResourceConfigManager.instance != null)
        {
            ResourceConfigManager.instance.Clear();
        }

        if(UIResourceManager.instance != null)
        {
            UIResourceManager.instance.Clear();
        }

        if(UILocalization.instance != null)
        {
            UILocalization.instance.Clear();
        }
        
        FileDBManager.GetInstance().Reset();
        Singleton<UnZipFileManager>.GetInstance().Clear();
        FenteDex.RSingleton<ZenraLix.DBRoot>.GetInstance().Clear();

        Singleton<CharacterVersionManager>.GetInstance().Clear();
        T3StringManager.StringManagerParser.instance().Clear();

        Singleton<StoryManager>.GetInstance().Clear();
        
        Singleton<StoryGuideManager>.GetInstance().Clear();
        Singleton<GuideExManager>.GetInstance().Clear();
        Singleton<ExpressionManager>.GetInstance().Clear();
        Singleton<GuideManager>.GetInstance().Clear();
        HeadBarInfoDataManager.instance.Clear();
        FenteDex.RSingleton<MessageCodeMgr>.GetInstance().Clear();
        
        FenteDex.Singleton<DungeonManager>.GetInstance().Clear();
        FenteDex.Singleton<CAttackListManager>.GetInstance().Clear();

        if (Singleton<SheetManager>.GetInstance() != null)
        {
            Singleton<SheetManager>.GetInstance().Clear();
        }

        Singleton<VisualSlotManager>.GetInstance().Clear();
        RealSingleton<DBXMLManager>.GetInstance().Clear();
        RSingleton<DBRoot>.GetInstance().Clear();

        ScriptsLoader.mInitMsgDone = false;
        Singleton<GameUILayerManager>.Instance.Clear();

        Singleton<GameStateManager>.GetInstance().Reset();
        RealSingleton<PhraseSheetManager>.GetInstance().Clear();
       
        Singleton<AutoBattleManager>.GetInstance().Clear();
        Singleton<StateTipManager>.GetInstance().Clear();
        Singleton<BattleScoreUpManager>.GetInstance().Clear();
        Singleton<VipRewardManager>.GetInstance().Clear();
        Singleton<EquipeGuideManager>.GetInstance().Clear();
        Singleton<ShortcutManager>.GetInstance().Clear();
        Singleton<Riches>.GetInstance().Clear();
        Singleton<MenuManager>.GetInstance().Clear();
        Singleton<UIController>.GetInstance().Clear();
        Singleton<UIUseFlag>.GetInstance().Clear();
        Singleton<MagicWeaponManager>.GetInstance().Clear();
        Singleton<ActivityManager>.GetInstance().Clear();
        Singleton<TeamPvEManager>.GetInstance().Clear();
        Singleton<VipManager>.GetInstance().Clear();
        PlayerBuffManager.GetInstance().Clear();
        Singleton<ItemNoticeManager>.GetInstance().Clear();
    }
    
    /// <summary>
    /// Clears per-session state. It skips any running guide, drops UI state, the event manager's
    /// processing and all entities, then runs ConnectedInScence, which itself unloads assets and
    /// collects garbage. Only after that does it clear the main DBRoot branch and the remaining
    /// gameplay managers.
    /// </summary>
    public void ClearSysData()
    {
        Singleton<GuideManager>.GetInstance().Skip();
        GameUIManager.instance.ClearUIState();

        // Clears the event manager's processing, which is where ChrSelectState registers its
        // select-character handler.
        RealSingleton<ClientEventManager>.GetInstance().ClearProcessEvent();
        Singleton<EntityManager>.GetInstance().RemoveAllEntity();
        ConnectedInScence();
        RSingleton<DBRoot>.GetInstance().ClearBranch(DBBranch.Main);
        Singleton<DungeonManager>.GetInstance().ResetDungeonManager();
        Singleton<PhraseManager>.GetInstance().Clear();
        Singleton<FriendManager>.GetInstance().Clear();
        Singleton<FriendChatManager>.GetInstance().ReturnLoginClear();
        Singleton<VItemManager>.GetInstance().Clear();
        Singleton<TitleManager>.GetInstance().Clear();
        UIResourceManager.instance.ReturnLoginClearAtlas();
        Singleton<EquipSuggestionManager>.GetInstance().Clear();
        Singleton<GemSlotManager>.GetInstance().Clear();
        Singleton<PetHouseManager>.GetInstance().Clear();
        Singleton<FormationManager>.GetInstance().Clear();
        Singleton<XiuxianManager>.GetInstance().Clear();        
        Singleton<GroupManager>.GetInstance().Clear();
        Singleton<ShilianRushManager>.GetInstance().Clear();
        Singleton<NiuerRunManager>.GetInstance().Clear();
        // Both spawn managers are cleared only for the monster faction, passed as its int value.
        Singleton<CharacterSpawnManager>.GetInstance().ClearAll((int)EntityFactionType.eEntityFactionMonster);
        Singleton<SpawnDataManager>.GetInstance().Clear((int)EntityFactionType.eEntityFactionMonster);

        // Skipped when no pool manager exists; otherwise every cache is cleared with the flag set
        // to true.
        if (PoolManager.Instance != null)
        {
            PoolManager.Instance.ClearAllCache(true);
        }

        Singleton<GameResourcePreLoader>.GetInstance().Reset();
        Singleton<DungeonRushManager>.GetInstance().Reset();
        Singleton<ChatManager>.GetInstance().Reset();
        Singleton<InviteManager>.GetInstance().Clear();
        Singleton<PvPManager>.GetInstance().Clear();
        Singleton<DungeonTeammateInfoManager>.GetInstance().clear();
        Singleton<PlayerMenuManager>.GetInstance().Clear();

        Singleton<WorldBossManager>.GetInstance().Clear();

        Singleton<IMBattleManager>.GetInstance().Clear();
        
        Singleton<SkyFightManager>.GetInstance().Clear();
        Singleton<AttackModeManager>.GetInstance().Clear();

        Singleton<SuperTradeManager>.GetInstance().Clear();
        Singleton<GroupBuildingManager>.GetInstance().Clear();
        Singleton<GroupMeetManager>.GetInstance().Clear();
        Singleton<PetSwapSkillManager>.GetInstance().Clear();

        Singleton<CangQiongPKManager>.GetInstance().Clear();
        Singleton<FashionAdvanceManager>.GetInstance().Clear();
        
        Singleton<TeamManager>.GetInstance().Clear();
        Singleton<GroupBossManager>.GetInstance().Clear();
        Singleton<BattleScoreChange>.GetInstance().Clear();

        Singleton<EquipmentRenewManager>.GetInstance().Clear();
        Singleton<ClientEventExManager>.GetInstance().Clear();
        Singleton<ItemCombineListSheet2Manager>.GetInstance().ClearData();
        Singleton<DailyActivitiesManager>.GetInstance().Reset();
        // This flag is static on AutoBattleManager, so it is reset on the type rather than through
        // the singleton instance.
        AutoBattleManager.IsAutoBattle = false;
        Singleton<BattleScoreUpManager>.GetInstance().SetShowState(false);

		Singleton<QuestMgrEx>.GetInstance().Clear();
        Singleton<BattlefieldManager>.GetInstance().Clear();
        Singleton<EquipeGuideManager>.GetInstance().Reset();
        Singleton<AvatarManager>.GetInstance().Reset();
        
        Singleton<GoldenBagManager>.GetInstance().OnClear();
        Singleton<VipManager>.GetInstance().Reset();
        
        VoiceManager.instance.Reset();

        Singleton<UIController>.GetInstance().Reset();
        Singleton<TeamPvEManager>.GetInstance().Reset();
        Singleton<CAttackListManager>.GetInstance().Reset();
    }

    /// <summary>
    /// Resets state tied to the current scene: string client state, every non-user entity, monster
    /// spawns, dungeon and team-PvE data, state tips, visibility and notices, then frees memory.
    /// dungeonChanged is passed on only to DungeonManager.ConnectedInScence, and it is false when
    /// called from ClearSysData.
    /// </summary>
    public void ConnectedInScence(bool dungeonChanged = false)
    {
        StringManagerClient.instance().Reset();
        Singleton<EntityManager>.GetInstance().RemoveAllEntityNotUser();
        Singleton<CharacterSpawnManagerEx>.GetInstance().Clear((int)EntityFactionType.eEntityFactionMonster);
        Singleton<DungeonRushManager>.GetInstance().ConnectedInScence();
        Singleton<TeamPvEManager>.GetInstance().Reset();
        Singleton<DungeonManager>.GetInstance().ConnectedInScence(dungeonChanged);
        Singleton<StateTipManager>.GetInstance().Reset();
        Singleton<EntityVisibilityManager>.GetInstance().Clear();
        Singleton<AnnounceNoticeManagerEx>.GetInstance().Clear();

        ReleaseMomory();
    }

    /// <summary>
    /// UnloadUnusedAssets starts Unity's unload of unreferenced assets, then GC.Collect runs a
    /// blocking full collection, so each call costs a noticeable pause.
    /// </summary>
    public void ReleaseMomory()
    {
        UnityEngine.Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}

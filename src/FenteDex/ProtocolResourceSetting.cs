/*
 * Plain configuration holders for download and unzip settings, login scene camera and player
 * placement, device limits, login addresses, item counts, a large GameSetting with nested element
 * types, and GM command entries. No logic runs here beyond field initializers and two
 * constructors. Whatever fills these objects decides which fields get values. Fields with
 * initializers start from those values. Reference fields without one, which covers most lists and
 * nested objects, start as null and must be checked before use.
 */
using UnityEngine;
using System.Collections.Generic;
namespace FenteDex
{
    /// <summary>
    /// Download and install settings. MaxDownloadCount starts at 1, MustUpdate and UseUM start
    /// true, and the strings start empty rather than null.
    /// </summary>
    public class StaticConfigSetting
    {
        public uint DonwLoadCudeOn;
        /// <summary>
        /// Has no initializer, so it is null until assigned, and iterating it needs a null check.
        /// </summary>
        public List<ZipFileInfo> mZipFileList;
        public int MaxDownloadCount = 1;
        public string InstallBack = string.Empty;
        public string Client = string.Empty;
        public string Resource = string.Empty;
        public bool MustUpdate = true;
        public bool UseUM = true;
        public string UnZipFolder = string.Empty;
    }

    /// <summary>
    /// Pairs an object name with an active flag. IsActive starts true, so an entry that only sets
    /// ObjName counts as active.
    /// </summary>
    public class ObjState
    {
        public string ObjName = string.Empty;
        public bool IsActive = true;
    }

    /// <summary>
    /// Holds one LoginSceneInfo each for the login, create and select scenes. Each is null unless
    /// the settings supply it.
    /// </summary>
    public class LoginSceneSetting
    {
        public LoginSceneInfo LoginScene;
        public LoginSceneInfo CreateScene;
        public LoginSceneInfo SelectScene;

        /// <summary>
        /// Camera and player placement, with position and rotation stored as three separate floats
        /// per axis. A caller rebuilds a Vector3 from the X, Y and Z fields. None of the fields has
        /// an initializer, so an absent value reads as 0, false or null.
        /// </summary>
        public class LoginSceneInfo
        {
            public bool SceneEnable;
            public string SceneName;
            public float CamPosX;
            public float CamPosY;
            public float CamPosZ;
            public float CamRotX;
            public float CamRotY;
            public float CamRotZ;
            public float PlayerPosX;
            public float PlayerPosY;
            public float PlayerPosZ;
            public float PlayerRotX;
            public float PlayerRotY;
            public float PlayerRotZ;
            /// <summary>
            /// Null unless supplied, so a scene with no object states needs a null check.
            /// </summary>
            public List<ObjState> ObjStates;
        }
    }

    /// <summary>
    /// Device limits: an OS version string, an int memory value and two ban lists. No comparison
    /// against a device happens here, and both lists are null unless supplied.
    /// </summary>
    public class DeviceLimitSetting
    {
        public string OSVersion;
        public int Memory;
        public List<string> BanOSVersion;
        public List<string> BanDeviceModel;
    }

    /// <summary>
    /// Every address starts as an empty string instead of null. Callers can test Length or
    /// string.IsNullOrEmpty without a separate null check.
    /// </summary>
    public class LoginConfig
    {
        public string LoginURL = string.Empty;
        public string RegisterURL = string.Empty;
        public string QuickRegisterURL = string.Empty;
        public string AnnouceURL = string.Empty;
        public string UpdateLogURL = string.Empty;
        public string LoginNoticeURL = string.Empty;
        public string VipNoticeURL = string.Empty;
        public string LoginTipsURL = string.Empty;
    }

    /// <summary>
    /// Counts start at 0 and sheet ids start empty. A count of 0 means the field was never set, not
    /// that zero items are required.
    /// </summary>
    public class CommonLogicConfig
    {
        public int ChangeJobItemCount;
        public int GoldenBagRequireItemCount;
        public string ChangeJobItemSheetID = string.Empty;
        public string GoldenBagItemSheetID = string.Empty;
    }

    /// <summary>
    /// Central table of game tunables. Most fields have literal defaults, and the nested classes
    /// group related values. Nested-class fields without an initializer, such as UnLoadUI, Ping,
    /// NetConfig and DisplaySet, stay null until filled. Chat is the exception because it is
    /// created up front.
    /// </summary>
    public class GameSetting
    {
        /// <summary>
        /// Builds MustPauseMaps, which is the only field the constructor sets. Everything else
        /// comes from field initializers, which run before this body.
        /// </summary>
        public GameSetting()
        {
            MustPauseMaps = new List<int>();
            // Seeds four fixed map ids, so the list is non-empty even when the settings provide
            // none.
            MustPauseMaps.Add(771);
            MustPauseMaps.Add(1037);
            MustPauseMaps.Add(1038);
            MustPauseMaps.Add(1039);
        }
        /// <summary>
        /// Unload timing defaults: repeat rate 10, overtime 50, atlas removal time 60 with repeat
        /// rate 10, and a resource threshold of 50. No unit is stated here.
        /// </summary>
        public class UnLoadUIInfo
        {
            public float AutoRepeatrate = 10f;
            public float OverTime = 50f;
            public float AtlasRemoveTime = 60f;
            public float AtlasRemoveRepeatrate = 10f;
            public int UnLoadResouceThreshod = 50;
        }
        /// <summary>
        /// One string per combat or gain outcome. No defaults, so any outcome left unset is null.
        /// </summary>
        public class OutputColor
        {
            public string AttackDamage;
            public string AttackCriticalHit;
            public string AttackDamageSPC;
            public string AttackCriticalHitSPC;
            public string AttackDodge;
            public string AttackParry;
            public string AttackShieldDamage;
            public string AttackHP;
            public string AttackMP;
            public string AttackAP;
            public string GetExp;
            public string GetExp1;
        }

        /// <summary>
        /// Two integer thresholds and a refresh rate. All of them start at 0 when not supplied.
        /// </summary>
        public class PingElement
        {
            public int PingFastValue;
            public int PingNormalValue;
            public float RefreshPingRate;
        }
        /// <summary>
        /// Has its own defaults, and the Chat field below creates an instance up front. Reading
        /// these values works even when the settings omit the chat block.
        /// </summary>
        public class ChatElement
        {
            //所有频道的看到的最大消息数量
            public int ChatMaxLinePerChannel = 30;

            //最大存储数据条目数
            public int ChatMaxInfoCount = 30;

            //最多显示条数
            public int ChatMaxShowCount = 4;

            //每条显示字符数
            public int ChatMaxShowChars = 30;
        }
        public class MsgCodeChannel
        {
            /// <summary>
            /// The field name is spelled Chanel; any matching of names against it has to use that
            /// exact spelling.
            /// </summary>
            public string Chanel;
        }
        public class ExcludeWindow
        {
            public string Name;
        }

        /// <summary>
        /// Links a role string to the name of a reward sheet. Both are null unless supplied.
        /// </summary>
        public class RechargeReward
        {
            public string Role;
            public string RewardSheet;
        }
        public class LandElement
        {
            public int LandId;
        }
        /// <summary>
        /// Network timings and a send-error flag. Every int starts at 0, and the NetConfig field
        /// holding this object is itself null until filled.
        /// </summary>
        public class NetWork
        {
            public int PingInterval;
            public int NetTimeout;
            public bool ReportSendError;
            public int HttpSvlTimeout;
            public int HttpLoginTimeout;
            public int HttpCheckTimeout;
        }

        /// <summary>
        /// An address plus two length values for the two parts of a code, all unset by default.
        /// </summary>
        public class ActivationCodeInfo
        {
            public string ActivationCodeURL;
            public int ActivationCodeLength1;
            public int ActivationCodeLength2;
        }

        /// <summary>
        /// Per-entry display limits. MaxPlayerNum 10 and MinPlayerNum 0 bound the player count,
        /// with a change rate of 5 and no pets by default.
        /// </summary>
        public class DisplaySetting
        {
            public int MaxPlayerNum;
            public int MinPlayerNum;
            public int VisibleEntityChangeRate;
            public int MaxPetNum;
            public bool IsFxHide;
            public bool IsHeadInfoShow;
            public bool IsAudioOn;
            public bool IsMusicOn;

            /// <summary>
            /// Effects are shown, head info is shown, and audio and music are on for a new entry.
            /// </summary>
            public DisplaySetting()
            {
                MaxPlayerNum = 10;
                MinPlayerNum = 0;
                VisibleEntityChangeRate = 5;
                MaxPetNum = 0;
                IsFxHide = false;
                IsHeadInfoShow = true;
                IsAudioOn = true;
                IsMusicOn = true;
            }
        }
        /// <summary>
        /// Three int settings per skill plus the float mNextTime. Nothing in this class sets or
        /// advances mNextTime.
        /// </summary>
        public class AutoBattleSkill
        {
            public int SkillID;
            public int AutoType;
            public int AutoParam;
            public float mNextTime;
        }

        public class RandomRoleNameInfo
        {
            public int RandomRoleNameCount;
        }

        /// <summary>
        /// SkillIds is null unless supplied. GroupLevel defaults to 6, the same default as
        /// LevelLimit below.
        /// </summary>
        public class GroupSkillHide
        {
            public List<int> SkillIds;
            public int GroupLevel = 6;
        }

        public bool DebugFlg;
        public string DefaultItemMesh;
        public string DefaultItemTexture;
        public UnLoadUIInfo UnLoadUI;
        public OutputColor HeadOutputColor;
        public PingElement Ping;
        /// <summary>
        /// The only nested object created at construction, so Chat is never null unless something
        /// assigns null to it.
        /// </summary>
        public ChatElement Chat = new ChatElement();
        public int MaxItemCD = 6;
        public string YQSheetName = "youqing.sitem";
        public string ExpSheetName = "exp.sitem";
        public float PvPCalcDelay = 1f;
        public string SkyShilianSheet = string.Empty;
        public float GuideRemainTime = 1f;
        public int GMREPLYCOUNT = 10;
        public int MaxLinePerChannel = 20;
        /// <summary>
        /// Channels, ExcludeWindows and RechargeRewards have no initializers and stay null unless
        /// supplied.
        /// </summary>
        public List<MsgCodeChannel> Channels;
        public List<ExcludeWindow> ExcludeWindows;
        public List<RechargeReward> RechargeRewards;
        /// <summary>
        /// Has no initializer, so it holds the enum's zero value until assigned.
        /// </summary>
        public RuntimePlatform Platform;
        public int ValuableItem;
        public string ChannelCD = string.Empty;
        public bool UseVItemConsume = true;
        public bool ForceConsume = true;
        public List<int> NewbieLand;
        public int NewbieDungeon;
        public int PetMenuPos = -100;
        public int WaitingInfoMaxLimitOfFx = 32;
        public int InstanceWaiterMaxLimitOfFx = 32;
        public uint PetHatchCostPerMinute = 5;
        public string InviteUrl = string.Empty;
        public string InviteMD5Key = string.Empty;
        public int InviteCodeLen = 10;
        public float DeltaChatInfoTime;
        public float ItemSellFactor = 10f;
        public float PetAutoSelectProtectTime = 0.8F;
        public float MedicationFlashRate;
        public float MedicationBeginFlashValue;
        public bool UseStringCache;
        public int GameId;
        public int LoginNoticeTimeOut = 30000;
        public float LoginNoticeDurationTime = 20f;
        public float LoginNoticeSpeed = 100f;
        public int LoginNoticeWidth = 700;
        public string CanAccFx;
        public string CanCommitFx;
        public string CanNotCommitFx;
        /// <summary>
        /// Separate limit sets for the two mobile platforms. Either can be null when its block is
        /// missing.
        /// </summary>
        public DeviceLimitSetting IOSLimitSetting;
        public DeviceLimitSetting AndroidLimitSetting;
        public string ScreenBlendAudio;
        /// <summary>
        /// Together with MaxSkillCDCheckInClient this gives a range of 2 to 7. DeltaTimeInClientCD
        /// is a separate uint defaulting to 100.
        /// </summary>
        public float MinSkillCDCheckInClient = 2;
        public float MaxSkillCDCheckInClient = 7;
        public uint DeltaTimeInClientCD = 100;
        public float MixLengthWhenSendUserPos = 0.6f;
        public bool SendPhrasePosFlag = true;
        public int MaxHeadDynamic = 15;
        public int LevelLimit = 6;
        public int SkyFightTotalTimes = 100;
        public int XiuxianCDLimit = 3600;
        /// <summary>
        /// Stored as a ushort, so it holds values from 0 to 65535. A comparison with an int map id
        /// needs a conversion.
        /// </summary>
        public ushort SkyFightMapID = 1027;
        public string BuffsNeedToShow = string.Empty;
        public int IsExecuteLeaveDungeon = 1;
        public float AttackTimeLimit = 5f;
        public string PVPRankReward = "reward_pvp.rank_reward";
        public string CURUnLockSingleEnchantItem = "s_xl_101.sitem";
        public string CURLockSingleEnchantItem = "s_xl_201.sitem";
        public string CURTianYunStoneItem = "g_nr_001.sitem";
        public string CURHONORITEM = "glory.sitem";
        public string CURExpItem = "exp.sitem";
        public string CURZhenqiItem = "zhenqi.sitem";
        public string CURUBoundMoneyItem = "money.sitem";
        public string CURBoundYuanBaoItem = "bangdingyuanbao.sitem";
        public string CURUBoundYuanBaoItem = "yuanbao.sitem";
        public string CURLingQiItem = "lingqi.sitem";
        public string CURIMUCapitalItem = "undefine";
        public string CURIMMHorItem = "undefine";
        public string successAudio = "m_success";
        public string failedAudio = "m_error";
        public int VoiceFunVipLevel = 3;
        public int SrvUiSize = 27;
        public int OnePageSize = 9;
        public int RowSize = 3;
        public float OneButtonX = 240;
        public int OneEnergyTime = 3000;

        /// <summary>
        /// A single comma-separated string of 38 numeric ids with no spaces. A consumer has to
        /// split on commas and parse each part.
        /// </summary>
        public string ExceptionQuestId = "1000090,1000093,1000096,1000102,1000105,1000108,1000111,1000114,1000117,1000121,1000123,1000126,1000136,1000139,1000145,1000148,1000151,1000157,1000163,1000166,1000169,1000172,1000175,1000178,1000181,1000184,1000187,1000196,1000199,1000203,1000210,1000217,1000221,1000225,1000229,1000233,1000240,1000244";

        public float DistanceForce = 6;
        public string BuildTable = "building.group_all_buildings";
        public int MaxBuildLevel = 10;
        /// <summary>
        /// Holds three space characters.
        /// </summary>
        public string BuildSpaces = "   ";
        /// <summary>
        /// A fixed 00:00:00 clock text in hours, minutes and seconds.
        /// </summary>
        public string TimeZero = "00:00:00";
        /// <summary>
        /// Declared without an initializer, but the GameSetting constructor always fills it with
        /// four ids.
        /// </summary>
        public List<int> MustPauseMaps;
        public int OffLineFriendNumber;
        public float PlayEffectsIntervalTime;
        public float SuspendTime;
        public int GroupSkillCloneControls = 10;
        public uint LoveTreeRewardItmCount = 3;
        public string LoveTreeExpStr = "virtualexp_01.sitem";
        public string LoveTreeMoneyStr = "money.sitem";
        public string LoveTreeZhengqiStr = "zhenqi.sitem";
        public int MaxGroupLevel = 10;
        public string MeetDungeonName = "meet.dungeon";
        public uint MaxAttendTimes = 1;
        /// <summary>
        /// Two percentage thresholds, with the yellow one at 50 set higher than the red one at 30.
        /// </summary>
        public int YellowPercent = 50;
        public int RedPercent = 30;
        public int NewServerOpenDyas = 14;
        public int mBossBuff1 = 1922;
        public int mBossBuff2 = 1923;
        public uint MaxFashionQuality = 10;
        public int RecvMsgCount = 2;
        public float ShowDistance = 6;
        public int MonsterForce = 4;
        public int AddFashionLevelMention = 1;
        public int FashionPropertySwap = 1;
        public float SellFactor = 10;
        public string VitemTableSheet = "vitem_table.vitem_table";
        public string AddPropCountSheet = "item_additional_property_count_table.item_additional_property_count_table";
        public string AddPropNameSheet = "item_additional_property_list.item_addtional_property_dfnlist";
        public string CombineListName = "exchange.combine_list";
        public string CombineList2Name = "exchange2.combine_list2";
        public string XiuxianAdvanceSheetName = "xiuxianAdvance.xiuxianadvande";
        public string XiuxianInfoSheetName = "xiuxianInfo.xiuxianinfo";
        public string XiuxianLeveReqSheetName = "xiuxian_level_request.xiuxian_level_request";
        public string XiuxianSkillTreeSheetName = "xiuxian_skill_tree.xiuxian_skill_tree";
        public string ShilianRushSheetName = "tz_rush_001.tz_rush";
        public string MedicineSheetName = "p_hf_001_01.sitem";
        public string PayAwardPanel = "PAw_Award:3";
        public string NiuerRunSheet = "5niuerrun.activity";
        public string MysteryShopSheet = "5shenmishangdian.activity";
        public string PetShowItemSheet1 = "f_sp_001_03.sitem";
        public string PetShowItemSheet2 = "f_jh_001_01.sitem";
        public string PetShowItemSheet3 = "f_jh_002_01.sitem";
        public string PetShowItemSheet4 = "f_jh_003_01.sitem";
        public string PetCallPetListSheet = "duihuan.call_pet_list";
        public string PetExchangeListSheet = "pet.exchange_list";
        public string PetExpItemSheet = "f_fb_151_02.sitem";
        public string LegacyCostSheet = "legacy.legacy_cost";
        public string DungeonInspireSheet = "dungeon.inspire_list";
        public string FBInviteUrl = "http://invite.example";
        public bool UseTickCheck;
        public float FindDistance = 10000;
        public float AttackDistance = 1;
        public int SkillUseTime = 330;
        public string BattleScoreEffectsName = "BattleScoreEffects";
        public int RewardNumber = 2;
        public string GuideMapSheet = "m006_0_qx_02.dungeon";
        public int DefaultMusicVolume = 30;
        public int DefaultAudioVolume = 80;
        public float DefaultStayTime = 1;
        public uint PauseTimeOut = 300000;
        public float ToolTipPosX = -1000;
        public float AutoClickCardTime = 3f;
        public float WinLeaveDungeonTime = 3f;
        public float FailLeaveDungeonTime = 5f;
        public float ChatItemInterval = 40f;
        public uint LYSYActivityID = 3250;
        public float RewardTipsShowTime = 2f;
        /// <summary>
        /// A composite format string with placeholders {0} to {4}. string.Format with it needs at
        /// least five arguments, otherwise it throws FormatException. The tag text around the
        /// placeholders is copied as written.
        /// </summary>
        public string RewardTipsLabelStyle = "<I=1,46,46>#{0}:{1}</I> {2} {3} {4}";
        public int MaxRewardTipsCount = 5;
        public float RewardTipsReplayTime = 0.5f;
        /// <summary>
        /// A byte, so the limit range is 0 to 255. The default is 80.
        /// </summary>
        public byte ShiLianLimit = 80;
        public int BattleLimit = 400000;
        public int AssetPF = 2;
        public int VitalizeBallCount = 27;
        public int DungeonRewardCost = 10;
        public string TeleportDuJieDungeon = "teleport_dujiefuben.creature";
        public string TeleportJuQingDungeon = "teleport_juqingfuben.creature";
        public string TeleportTanBaoDungeon = "teleport_tanbaofuben.creature";
        public string TeleportYeWaiDungeon = "teleport_yewaiqvyu.creature";
        public string TeleportYeWaiDungeon1 = "teleport_yewaiqvyu_1.creature";
        public string TeleportYeWaiDungeon2 = "teleport_yewaiqvyu_2.creature";
        public string TeleportBaoShiDungeon = "teleport_baoshifuben.creature";
        public string TeleportJingYanDungeon = "teleport_jingyanfuben.creature";
        public string TeleportTongQianDungeon = "teleport_tongqianfuben.creature";
        public string TeleportZhenQiDungeon = "teleport_zhenqifuben.creature";
        public float HarvestDistance = 1f;
        public int DefaultNameLength = 5;
        public float DefoultSpeed = 4.5f;
        public string NameSpriteSword = "2.0_bg_fj1";
        public string NameSpriteStaff = "2.0_bg_fz1";
        public string NameSpritePestle = "2.0_bg_xmc1";
        public string NameSpriteBow = "2.0_bg_gj1";
        public string NameSpriteClothes = "2.0_bg_ylc";
        public string NameSpritePet = "2.0_bg_z1";
        public string NameSpriteBox = "2.0_bg_bx";
        public string NameNPCFunAtlas = "icon_ui_6";
        public string NameNPCFunSprite = "Quest_007_s";
        public int MailSaveTime = 7;
        public string UIEmphariseEffect = "u_button_01";
        public string HornorShopTab = "shopglory";
        public string ImmortalShopTab = "shopimmortal";
        public string VipShopTab = "shopvip";
        public string BlueShopTab = "shopblue";
        public string RedShopTab = "shopred";
        public string TimeShopTab = "shoptime";
        public int MaxMailNB = 100;
        public int PageMailNB = 10;
        /// <summary>
        /// Seven item sheet names in one comma-separated string, split the same way as
        /// ExceptionQuestId.
        /// </summary>
        public string PowerMedicineSheet = "g_tl_001_01.sitem,g_tl_001_02.sitem,g_tl_001_03.sitem,g_tl_001_04.sitem,g_tl_001_05.sitem,g_tl_001_06.sitem,g_tl_001_07.sitem";
        public int DungeonGuideLevel = 2;
        public int SpeakInternal = 8;
        public float AutoBatSqrPickMax = 4f;
        public float UpdateFrequency = 20;
        public float WornTime = 60;
        public float ConnectTimeout = 5;
        public int ChatFaceMax = 5;
        public bool FilterChatFace = true;
        public bool FilterRTextSymbol = true;
        /// <summary>
        /// Null unless supplied, so reading a timeout needs a null check on NetConfig first.
        /// </summary>
        public NetWork NetConfig;
        public uint ConsignRequestNb;
        public uint HighLevel;
        public int GroupCreateMoney;
        public string GroupCreateHornour;
        public string GroupCreateUbyb;
        public string PetActiveFx;
        public string PetBornFx;
        public string PetAdvancedFx;
        public string PetPlayFx;
        public uint PetAutoSelectLevel;
        public int PetAutoQuality;
        public ActivationCodeInfo ActivationCode;
        /// <summary>
        /// Null unless the settings provide the list; the DisplaySetting constructor sets each
        /// entry's defaults.
        /// </summary>
        public List<DisplaySetting> DisplaySet;
        /// <summary>
        /// RandomRoleName, ActivationCode and GroupSkillRemove are nested objects with no
        /// initializer and start as null.
        /// </summary>
        public RandomRoleNameInfo RandomRoleName;
        public bool IsShowFirstChargeBtn;
        public int AskForTeammatesCost;
        public List<AutoBattleSkill> AutoBattleSkillList;
        public int GuideMapId;
        public int ViewScope;
        public GroupSkillHide GroupSkillRemove;
        public string GMUrl;
        public string PayUrl;
        /// <summary>
        /// Both DungeonGuideMapId and AutoBattleSkillList are null unless the settings provide
        /// them.
        /// </summary>
        public List<int> DungeonGuideMapId;
    }

    /// <summary>
    /// A list of GM command descriptions. Commands is null unless supplied, and each GMCommand
    /// holds strings plus an AddEntity flag.
    /// </summary>
    public class GMCommands
    {
        public List<GMCommand> Commands;
        public class GMCommand
        {
            public string CommandName;
            public string SendName;
            public string SendTo;
            public string ClientUseage;
            public bool AddEntity;
            public string Description;
        }
    }
}
